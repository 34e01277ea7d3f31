using UnityEngine;
using System;

/// <summary>
/// End-of-round screen: posts the score, optionally plays high score and achievement panels, then
/// reveals the replay, menu and video buttons.
/// </summary>
public class GameOverController : MonoBehaviour {
	private const int BACKGROUND_DELAY = 1;
	private const int ANIMATION_DELAY = 2;

	[SerializeField]
	private Texture2D highScorePic;	
	[SerializeField]
	private GameObject highscoreAnim;
	[SerializeField]
	private GameObject achievAnim;
	[SerializeField]
	private GameObject everyPlayShareBonusUI;
	[SerializeField]
	private EasyButton menuButton;
	[SerializeField]
	private EasyButton reloadButton;
	[SerializeField]
	private EasyButton everyPlayShareButton;
	[SerializeField]
	private EasyButton everyPlayWatchVideoButton;
	[SerializeField]
	private SpriteRenderer bgroundSprite;
	[SerializeField]
	private SpriteRenderer bgroundSpriteColor;
	[SerializeField]
	private GUIText scoreGUI;
	[SerializeField]
	private GUIText everyPlayReplayText;
	private bool animationEnabled = false;

	private bool showHighScore = false;
	private bool showAchievement = false;
	private long highScore;
	private Welrinor.Achievement achievementInfo;

	public GUISkin mySkin;

	private float aHeight;
	private float aWidth;
	private Vector2 aPivot;

	//Ratio of width out of 1; EX: 0.5 = 50% of Screen Width
	public float width = 1;
	//Ratio of height out of 1; EX: 0.1 = 10% of Screen Height
	public float height = 1;
	//Left top corner; ratio with respect to Screen; EX: (0,0) = top left corned; (0,0.5) = 50% down (middle left)
	public Vector2 pivot = new Vector2(0,0.5f);

	//Originial Virtual Plane Width; may need to change for iPad
	private float vWidth = 576f;
	//Original Virtual Plane Height; may need to change for iPad
	private float vHeight = 1024f;

	private float heightOfBground = 120f;
	private float marginTop = 20f;
	private float marginBottom = 20f;
	private float widthOfPic = 100f;
	private float heightOfPic = 100f;
	private float heightOfName = 40f;
	private float heightOfDescription = 30f;
	private float marginLeftImage = 40f;
	private float marginLeftText = 70f;

	void Awake() {
		bgroundSprite.enabled = false;
		bgroundSpriteColor.enabled = false;
		// Background color disabled by default
		highscoreAnim.SetActive (false);
		achievAnim.SetActive (false);
		// Achievement disable by default

		menuButton.enabled = false;
		reloadButton.enabled = false;
		everyPlayShareButton.enabled = false;
		everyPlayWatchVideoButton.enabled = false;
		everyPlayReplayText.enabled = false;
		if (everyPlayShareBonusUI != null) {
			everyPlayShareBonusUI.SetActive(false);
		}
		
		// Buttons disable by default
	}

	private Welrinor.Achievement getAchievementFromUrl(string url) {
		foreach (Welrinor.Achievement achievement in ApplicationData.instance.achievements) {
			if (achievement.url.Equals(url)) {
				return achievement;
			}
		}
		return null;
	}

	public void GameOver(bool highScoreAchieved, bool achievementAchieved, long score=0, Welrinor.Achievement achievementInfo=null) {

		// Post the score to the game service
		GameService.instance.PostScore( score );
		scoreGUI.text = TextStrings.MainMenu.ScoreText + score;

		// Falls back to buttons only when there is nothing to celebrate or the data for the panel
		// is missing, so OnGUI never draws a zero score or dereferences a null achievement.
		if ( (!highScoreAchieved && !achievementAchieved) || (highScoreAchieved && score==0) || (achievementAchieved && achievementInfo==null) ) {
			Invoke("ShowButtons", ANIMATION_DELAY);
		} else {
			// These fields are read by OnGUI every frame once animationEnabled is set in
			// PlayAnimations.
			showHighScore = highScoreAchieved;
			showAchievement = achievementAchieved;
			highScore = score;
			this.achievementInfo = achievementInfo;

			// Buttons appear ANIMATION_DELAY after the animations start, so they show 2 + 2 = 4
			// seconds after GameOver on this path and 2 seconds on the other.
			Invoke("PlayAnimations", ANIMATION_DELAY);
		}
	}

	//Show Game Over Screen
	public void PlayAnimations() {
		bgroundSpriteColor.enabled = true;
		animationEnabled = true;
	
		if (showHighScore) {
			highscoreAnim.SetActive(true);
		}
		if (showAchievement) {
			achievAnim.SetActive(true);
		}
		Invoke ("ShowButtons", ANIMATION_DELAY);

		// Button tip is chosen only while a recording is running; ShowButtons stops that recording
		// later, so the check must happen here first.
		if (ApplicationData.instance.canRecordVideo() && Everyplay.IsRecording()) {
			// ShareVideo button means that if the player achieves a highscore / new achievement, he'll wants to share it with his friends (boost egagement)
			TipManager.TipTypes tipType = TipManager.TipTypes.WatchVideo;
			EasyButton targetButton = null;
			
			// Exactly one tip is shown: whichever type is still allowed, or a random pick when
			// both are. When neither is allowed targetButton stays null and nothing is shown.
			if (TipManager.instance.CanShow(TipManager.TipTypes.ShareVideo) && !TipManager.instance.CanShow(TipManager.TipTypes.WatchVideo)) {
				tipType = TipManager.TipTypes.ShareVideo;
				targetButton = everyPlayShareButton;
			} else if (!TipManager.instance.CanShow(TipManager.TipTypes.ShareVideo) && TipManager.instance.CanShow(TipManager.TipTypes.WatchVideo)) {
				tipType = TipManager.TipTypes.WatchVideo;
				targetButton = everyPlayWatchVideoButton;
			} else if (TipManager.instance.CanShow(TipManager.TipTypes.ShareVideo) && TipManager.instance.CanShow(TipManager.TipTypes.WatchVideo)) {
				bool randVal = Utility.getRandomBool();
				tipType = randVal ? TipManager.TipTypes.ShareVideo : TipManager.TipTypes.WatchVideo;
				targetButton = randVal ? everyPlayShareButton : everyPlayWatchVideoButton;
			}

			if (targetButton != null) {
				TipManager.instance.Show(tipType, gameObject, null, targetButton, false, 9);
			}
		}
	}

	//Show the 'Replay' and 'Menu' Button
	public void ShowButtons() {
		bgroundSprite.enabled = true;
		menuButton.enabled = true;
		reloadButton.enabled = true;

		// If Everyplay is recording
		if (ApplicationData.instance.canRecordVideo() && Everyplay.IsRecording()) {
			everyPlayShareButton.enabled = true;
			everyPlayWatchVideoButton.enabled = true;
			everyPlayReplayText.enabled = true;
			
			// Stop recording because game is about to end
			Everyplay.StopRecording();
			
			// Show the 'Share Video' bonus UI
			if (everyPlayShareBonusUI != null) {
				everyPlayShareBonusUI.SetActive(true);
			}
		}

		// Increment the play counter
		LocalAnalytics.instance.getEvent(LocalAnalytics.ProfilerEventType.NUM_TIMES).Increment();
			// The short delay lets the buttons and background appear before the interstitial
			// covers them.
			Invoke("ShowAd", 0.25f);

		// Slow down the game
		Time.timeScale = 0.5f;
	}

	private void ShowAd() {
		if (AdvManager.instance != null) {
			AdvManager.instance.ShowInterstitial(false);
		}
	}

	// Update is called once per frame
	void Update () {
		// Not reaching in Start() so put in update instead
		if (EscapeButtonCheck.IsEscape()) {
			// Escape leaves to scene index 3, while the menu button loads scene index 2.
			Application.LoadLevel(ApplicationData.GAME_LEVEL);
		}
	}

	//Reload the game
	public void ReloadButtonClick()
	{
		WelrinorGoogleAnalytics.instance.TrackEvent("Button", "ReloadButton");
		// Reloading the current scene restarts the round and recreates this controller in its
		// Awake state.
		Application.LoadLevel (Application.loadedLevel);
	}

	//Load main menu
	public void MenuButtonClick()
	{
		WelrinorGoogleAnalytics.instance.TrackEvent ("Button", "MenuButton");
		Application.LoadLevel (ApplicationData.MAIN_MENU_LEVEL);
	}

	/// <summary>
	/// Metadata is attached after StopRecording in both click handlers so it belongs to the
	/// finished video.
	/// </summary>
	private void AddMetadata() {
		Everyplay.SetMetadata("score", ApplicationData.instance.gameState.score);
		Everyplay.SetMetadata("kill_count", ApplicationData.instance.gameState.bumpCount);
		Everyplay.SetMetadata("play_time", (int) ApplicationData.instance.gameState.timeOfPlay);
		Everyplay.SetMetadata("player_name", ApplicationData.instance.playerName);
	}
	
	public void ShareVideoButtonClick() // Called from EventDelegate on EasyButton
	{
		WelrinorGoogleAnalytics.instance.TrackEvent ("Social", "EveryplayShareVideo");
		GameController gameController = FindObjectOfType<GameController>();
		
		// Also share a screenshot on FB if player opts to do so
		if (gameController != null && FB.IsLoggedIn && ApplicationData.instance.fbPermission.write && Constants.Config.FB_POST_PHOTO_ENABLED) {
			gameController.FbShareScreenshot();
		}
		
		Everyplay.StopRecording();
		AddMetadata();
		Everyplay.ShowSharingModal();
	}
	
	public void WatchVideoButtonClick() // Called from EventDelegate on EasyButton
	{
		WelrinorGoogleAnalytics.instance.TrackEvent ("Social", "EveryplayWatchVideo");
		Everyplay.StopRecording();		
		AddMetadata();
		Everyplay.PlayLastRecording();
	}

	/// <summary>
	/// Drawn in a 576x1024 virtual space scaled to the screen, so layout numbers below are in
	/// virtual units. GUI matrix and skin are saved and restored so other OnGUI callers are not
	/// affected.
	/// </summary>
	void OnGUI(){
		if(!animationEnabled){
			return;
		}
		Matrix4x4 oldMatrix = GUI.matrix;
		GUISkin oldSkin = GUI.skin;

		GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(Screen.width / vWidth, Screen.height / vHeight, 1f));
		if(mySkin!=null){
			GUI.skin = mySkin;
		}

		aWidth = width * vWidth;
		aHeight = height * vHeight;
		// With the default pivot (0, 0.5) the panel starts at y = 512, halfway down the virtual
		// plane.
		aPivot = new Vector2(pivot.x * vWidth, pivot.y * vHeight);

		GUILayout.BeginArea (new Rect (aPivot.x,aPivot.y,aWidth,aHeight),GUI.skin.GetStyle("window"));
		GUILayout.BeginVertical ();

		if (showHighScore) {
			GUILayout.BeginHorizontal(GUI.skin.GetStyle("highScoreWindow"), GUILayout.Height(heightOfBground));
			GUILayout.Space(marginLeftImage);
			GUILayout.BeginVertical ();
			GUILayout.Space (marginTop);
			GUILayout.Box (highScorePic, GUI.skin.GetStyle("boxImage"), GUILayout.Width (widthOfPic), GUILayout.Height (heightOfPic));
			GUILayout.FlexibleSpace();
			GUILayout.Space (marginBottom);
			GUILayout.EndVertical ();
			GUILayout.Space(marginLeftText);
			GUILayout.BeginVertical ();
			GUILayout.Space (marginTop);
			GUILayout.Label (TextStrings.GameOver.NewHighScoreText, GUI.skin.GetStyle("subHeading"), GUILayout.MaxHeight(heightOfName));
			GUILayout.FlexibleSpace();
			GUILayout.Label (highScore.ToString(), GUI.skin.GetStyle("labelMiddle"), GUILayout.MaxHeight(heightOfDescription));
			GUILayout.Space (marginBottom);
			GUILayout.EndVertical ();
			//Add space between texts and right margin
			GUILayout.FlexibleSpace();

			GUILayout.EndHorizontal();
		}

		if (showAchievement) {
			GUILayout.BeginHorizontal(GUI.skin.GetStyle("achievementWindow"), GUILayout.Height(heightOfBground));
			GUILayout.Space(marginLeftImage);
			GUILayout.BeginVertical ();
			GUILayout.Space (marginTop);
			// Achievements without an image skip the box but keep the margins, so the text column
			// stays aligned.
			if(achievementInfo.image != null)
				GUILayout.Box (achievementInfo.image, GUI.skin.GetStyle("boxImage"), GUILayout.Width (widthOfPic), GUILayout.Height (heightOfPic));
			GUILayout.FlexibleSpace();
			GUILayout.Space (marginBottom);
			GUILayout.EndVertical ();
			GUILayout.Space(marginLeftText);
			GUILayout.BeginVertical ();
			GUILayout.Space (marginTop);
			GUILayout.Label (achievementInfo.name, GUI.skin.GetStyle("subHeading"), GUILayout.MaxHeight(heightOfName));
			GUILayout.FlexibleSpace();
			GUILayout.Label (achievementInfo.description, GUI.skin.GetStyle("label"), GUILayout.MaxHeight(heightOfDescription));
			GUILayout.Space (marginBottom);
			GUILayout.EndVertical ();
			//Add space between texts and right margin
			GUILayout.FlexibleSpace();
			
			GUILayout.EndHorizontal();
		}

		GUILayout.EndVertical ();
		GUILayout.EndArea ();

		GUI.matrix = oldMatrix;
		GUI.skin = oldSkin;
	}
}
