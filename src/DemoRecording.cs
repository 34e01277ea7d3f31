using UnityEngine;

public class DemoRecording : MonoBehaviour 
{
	//Singleton implementation
	public static DemoRecording instance;
	
	// Use this for initialization
	void Awake () 
	{
		//It's a self-creating singleton which persists across scene reloads
		if (instance)
		{
			//Don't let it create multiple copies across reloads
			DestroyImmediate(gameObject);
		} 
		else 
		{
			//Otherwise allow this singleton to persist across reloads!
			DontDestroyOnLoad(gameObject);
			instance = this;
		}
	}
	
	// Use this for initialization
	void Start () 
	{
		Everyplay.ReadyForRecording += HandleReadyForRecording;
	}
	
	// Callback for Everyplay.ReadyForRecording
	void HandleReadyForRecording(bool granted)
	{
		// Recording and the jump to scene 1 happen only when Everyplay grants permission; denial
		// does nothing.
		if (granted)
		{
			Debug.Log("Start Recording");
			Everyplay.StartRecording();
			Application.LoadLevel(1);
		}
	}
	
	void OnDestroy()
	{
        Everyplay.ReadyForRecording -= HandleReadyForRecording;
	}
	
}
