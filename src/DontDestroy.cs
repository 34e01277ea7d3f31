using UnityEngine;

public class DontDestroy : MonoBehaviour {
	DontDestroy instance;
	
	void Awake()
	{
		// instance is a per-object field, not static, so it is always null here and every copy
		// persists.
		if (instance) {
			DestroyImmediate(gameObject);
		} else 
		{
			DontDestroyOnLoad(gameObject);
			instance = this;
		}
	}
}
