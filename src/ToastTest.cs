using UnityEngine;

public class ToastTest : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
		// Assumes Toast.instance exists before Start; unsubscribed in OnDestroy so the handler
		// isn't kept alive.
		Toast.instance.ToastCompleted += HandleToastCompleted;
	}

	void OnDestroy()
	{
		// Toast may already be destroyed during scene teardown; skip unsubscribing then to avoid a
		// null reference.
		if (Toast.instance != null)
		{
			Toast.instance.ToastCompleted -= HandleToastCompleted;			
		}
	}

	private void HandleToastCompleted()
	{
		Debug.Log("toast is completed");
	}
	
	// Update is called once per frame
	void Update ()
	{

	}
}
