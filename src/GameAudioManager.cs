using UnityEngine;

// Plays the night or the day music, whichever the game is in.
public class GameAudioManager : MonoBehaviour {
	public AudioSource dayAudio;
	public AudioSource nightAudio;

	public void SetAudio() {
		bool musicOn = ApplicationData.instance.userSetting.musicOn;
		bool night = ApplicationData.instance.IsNight;
		Set(nightAudio, musicOn && night);
		Set(dayAudio, musicOn && !night);
	}

	private void Set(AudioSource source, bool play) {
		if(source == null)
			return;
		if(!play)
			source.Stop();
		else if(!source.isPlaying)
			source.Play();
	}
}
