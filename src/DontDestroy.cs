/*
 * Keeps the first instance alive across scene loads and destroys every later copy immediately.
 */
using UnityEngine;

public class DontDestroy : MonoBehaviour {
	static DontDestroy instance;
	
	void Awake()
	{
		if (instance) {
			DestroyImmediate(gameObject);
		} else 
		{
			DontDestroyOnLoad(gameObject);
			instance = this;
		}
	}
}
