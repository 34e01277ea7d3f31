/*
 * Runs TextStrings.Initialize once, in Awake when onAwake is set, otherwise in Start.
 */
using UnityEngine;

public class InitializeTextStrings : MonoBehaviour {
	public bool onAwake = true;

	void Awake() {
		if (onAwake) {
			TextStrings.Initialize ();
		}
	}
	
	// Use this for initialization
	void Start () { 
		if (!onAwake) {
			TextStrings.Initialize ();
		}
	}
}
