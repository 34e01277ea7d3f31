using UnityEngine;

// Music on or off for the AudioSource on this object.
public class ToggleAudio : MonoBehaviour {

	public void Toggle(bool on) {
		if(audio == null)
			return;
		if(on) {
			if(!audio.isPlaying)
				audio.Play();
		}
		else {
			audio.Stop();
		}
	}
}
