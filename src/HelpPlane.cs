using UnityEngine;

/// <summary>
/// First-run help overlay that pauses the game until a touch ends.
/// </summary>
public class HelpPlane : MonoBehaviour {
	private float origTimeScale;
	private GameObject guiPlane; //GUI elements to disable after this helpPlane is showed

	public GameController gc;

	void OnEnable () {
		// Captured before pausing so OnDisable and CloseButtonPressed can restore the prior speed.
		origTimeScale = Time.timeScale;

		// Experienced players skip the overlay at once and the game resumes immediately.
		if (!CheckVisibility()) {
			CloseButtonPressed();
			return;
		}

		Time.timeScale = 0;
	}

	void OnDisable () {
		Time.timeScale = origTimeScale;
	}

	public bool CheckVisibility(GameObject guiPlane=null) {
		if (guiPlane != null) {
			this.guiPlane = guiPlane;
			this.guiPlane.SetActive(false); // Guiplane must not be visible
		}
		// Shown while any one holds: top score under 300, at most 10 plays, or at most 5 sessions.
		return (ApplicationData.instance.topScore < 300) || (LocalAnalytics.instance.GetAppNumTimesLevelPlayed() <= 10) || (LocalAnalytics.instance.GetAppSessionCount() <= 5);
	}

	private void SettingButtonPressed() {
		ApplicationData.instance.mainMenuUrlParams.startSetting = true;
		Application.LoadLevel (ApplicationData.MAIN_MENU_LEVEL);
	}

	private void CloseButtonPressed() {
		Time.timeScale = origTimeScale;
		gameObject.SetActive (false);
		if (guiPlane != null) {
			guiPlane.SetActive(true); // Show guiplane
			// The game is started only when a GUI plane was handed in through CheckVisibility.
			gc.GameStarted();
		}
	}
	
	private void SomeGuiElementPressed(Vector2 position) {
		CloseButtonPressed();
	}
	
	// Update is called once per frame
	public void LateUpdate () {
		if(EscapeButtonCheck.IsEscape()){
			Application.LoadLevel(ApplicationData.MAIN_MENU_LEVEL);
		}
		
		// Any finished touch anywhere closes the overlay, once; the position is not checked.
		for (int i = 0; i < Input.touchCount; ++i) {
			
			//code for a click or a tap
			if (Input.GetTouch(i).phase.Equals(TouchPhase.Ended)) {
				SomeGuiElementPressed(Input.GetTouch(i).position);
				break;
			}
			
		}
	}
}
