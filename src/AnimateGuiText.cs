/*
 * Reveals a string a few characters at a time on the attached GUIText, then restarts the reveal
 * once resetSeconds have passed after it completes.
 */
using UnityEngine;

public class AnimateGuiText : MonoBehaviour {

	public string text;
	private float startTime = 0f;
	private string value;
	public int charPerSecond = 16;
	private int totalTime;
	public int resetSeconds = 10;

	public void SetValue(string _value) {
		if ( !string.IsNullOrEmpty(_value)) {
			value = _value;
			startTime = Time.time;
			// Rounded up, so 40 characters at 16 per second gives 2.5, which becomes 3 seconds.
			totalTime = (int) Mathf.Ceil(( (float) value.Length)/ (float) charPerSecond);
		}
	}

	// Use this for initialization
	void Start () {
		SetValue (text);
	}
	
	// Update is called once per frame
	void Update () {
		if (string.IsNullOrEmpty(value)) {
			return;
		}
		// Lerp clamps t at 1: at 1.5 of 3 seconds a 40-character string shows 20 characters, and
		// it shows in full from then on.
		int length = (int) Mathf.Lerp(0, value.Length, (Time.time - startTime)/( totalTime));
		guiText.text = value.Substring (0, length);
	}

	void FixedUpdate() {
		if (Time.time - startTime - totalTime > resetSeconds) {
			SetValue (value);
		}
	}
}
