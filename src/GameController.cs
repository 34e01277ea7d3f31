/*
 * Runs one play session of the game scene. It pauses and resumes by switching Time.timeScale,
 * shows and hides the UI planes, and drives Everyplay recording. It also handles death, the
 * one-time extra life, paid continues and game over, then posts the score and achievements through
 * FbUtil, which reports back through the IFbUtil callbacks. Awake sets up the planes, and Start or
 * a later GameStarted call begins the session. A death then leads through PlayerIsDead to either
 * PlayAlive or EnableContinuePlane, and from there to Continue or GameOver, which ends in
 * SaveResults. The fields bumpCount, timeStart, continueCount and url carry state between these
 * steps.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using Welrinor;

public class GameController : MonoBehaviour, IFbUtil
{
	/// <summary>
	/// Seconds between background flips, checked against Time.time in FixedUpdate; the next
	/// constant is the interval for speed increases.
	/// </summary>
	const float FLIP_BG_SEC = 60;
	const float INCREASE_BG_SPEED = 60;
	/// <summary>
	/// Seconds the enemy spawner stays off after a revive.
	/// </summary>
	const float CONTINUE_DELAY = 1.5f;
	/// <summary>
	/// Seconds between a death and the continue plane appearing.
	/// </summary>
	public const float DELAY_GAME_OVER_SCREEN = 2.0f;
	const float DELAY_EXTRA_LIFE = 1.0f;

	/// <summary>
	/// The capture call uses this bare name, and getScreenShotFilePath joins it with
	/// persistentDataPath outside the editor to read the same file back.
	/// </summary>
	const string SCREENSHOT_FILENAME = "screenshot.png";
	const string LOCAL_TOPSCORE_KEY = "LOCAL_TOPSCORE_KEY";
	/// <summary>
	/// Stores the string form of hasAllFbPermissions.
	/// </summary>
	const string FB_PERMISSIONS_KEY = "FB_PERMISSIONS_KEY";

	/// <summary>
	/// Achievement URLs in tiers; each Unlock method tests its tiers from highest to lowest.
	/// </summary>
	const string ACHIEVEMENT_BUMP_MASSACRER = ApplicationData.AchievementsUrl.Bump.MASSACRER;
	const string ACHIEVEMENT_BUMP_SLAYER = ApplicationData.AchievementsUrl.Bump.SLAYER;
	const string ACHIEVEMENT_BUMP_ASSASSIN = ApplicationData.AchievementsUrl.Bump.ASSASSIN;
	const string ACHIEVEMENT_BUMP_HUNTER = ApplicationData.AchievementsUrl.Bump.HUNTER;
	const string ACHIEVEMENT_TIME_INVINCIBLE = ApplicationData.AchievementsUrl.TimeSurvival.INVINCIBLE;
	const string ACHIEVEMENT_TIME_IMMORTAL = ApplicationData.AchievementsUrl.TimeSurvival.IMMORTAL;
	const string ACHIEVEMENT_TIME_INVULNERABLE = ApplicationData.AchievementsUrl.TimeSurvival.INVULNERABLE;
	const string ACHIEVEMENT_TIME_UNBEATABLE = ApplicationData.AchievementsUrl.TimeSurvival.UNBEATABLE;
	const string ACHIEVEMENT_TIME_SURVIVOR = ApplicationData.AchievementsUrl.TimeSurvival.SURVIVOR;
	const string ACHIEVEMENT_SCORE_GODLIKE = ApplicationData.AchievementsUrl.Score.GODLIKE;
	const string ACHIEVEMENT_SCORE_RAMPAGE = ApplicationData.AchievementsUrl.Score.RAMPAGE;
	const string ACHIEVEMENT_SCORE_KILLINGSPREE = ApplicationData.AchievementsUrl.Score.KILLINGSPREEE;
	const string ACHIEVEMENT_SCORE_SHOOTER = ApplicationData.AchievementsUrl.Score.SHOOTER;

	public BackgroundManager flipShader;
	public EasyButton pauseButton;
	public EasyButton playButton;
	public GameObject gameOverPlane;
	public GameObject guiPlane;
	public GameObject layoverPlane;
	public GameObject recordingPlane;
	public GameObject continuePlane;
	public GameObject buyCoinsPlane;
	public GameObject helpPlane;
	public Score score;
	private FbUtil fbUtil;
	private ApplicationData appData;
	public PlayerController playerController;
	private GameOverController gameOverController ;
	public GameObject coinStatusGUIPlane;
	/// <summary>
	/// Only PlayerBumped changes this, so bumps from before and after continues add up.
	/// </summary>
	private int bumpCount;
	/// <summary>
	/// Time.time is scaled time, so spans spent at timeScale 0 are not counted in timeOfPlay.
	/// </summary>
	private float timeStart;
	public GameObject enemySpawner;
	private float lastFlip;
	private float lastBgSpeedIncrease;
	/// <summary>
	/// Snapshot taken by HideGame and restored by ShowGame.
	/// </summary>
	private bool gameOverPlaneInitial;
	private bool guiPlaneInitial;
	private bool recordingPlaneInitial;
	private bool continuePlaneInitial;
	private bool layoverPlaneInitial;
	private float timeScaleInitial;
	/// <summary>
	/// Guards HideGame against a second call, which would otherwise overwrite the snapshot with the
	/// hidden state (timeScale 0, planes off).
	/// </summary>
	private bool hidden;

	/// <summary>
	/// Number of continues bought; it picks the price and is compared with CONTINUE_UNIT.Length.
	/// </summary>
	private int continueCount;

	private float timeOfPlay;
	/// <summary>
	/// Last achievement URL chosen by an Unlock method; PostAchievementSuccess and SaveResults read
	/// it.
	/// </summary>
	private string url;

	#region IFbUtil

	void IFbUtil.HideGame()
	{
		if (hidden)
			return;
		hidden = true;
		// Unity's overloaded equality reports a destroyed component as null, so a callback
		// arriving after destruction touches no planes.
		if (this == null)
			return;
		
		timeScaleInitial = Time.timeScale;
		Debug.Log("HideGame time = " + timeScaleInitial); 
		
		gameOverPlaneInitial = gameOverPlane.activeSelf;
		guiPlaneInitial = guiPlane.activeSelf;
		continuePlaneInitial = continuePlane.activeSelf;
		layoverPlaneInitial = layoverPlane.activeSelf;
		
		// Freezing time also stops FixedUpdate and pending Invoke timers until ShowGame restores
		// the scale.
		Time.timeScale = 0;
		FlipRecording(true);
		gameOverPlane.SetActive(false);
		guiPlane.SetActive(false);
		continuePlane.SetActive(false);
		layoverPlane.SetActive(true);
	}
	
	void IFbUtil.ShowGame()
	{
		if (this == null)
			return;
		Debug.Log("ShowGame time = " + timeScaleInitial);
		// This restores whatever scale and layover were there before HideGame, so a game that was
		// already paused stays paused, with its play button and its recording paused.
		Time.timeScale = timeScaleInitial;
		FlipRecording(timeScaleInitial == 0);
		
		gameOverPlane.SetActive(gameOverPlaneInitial);
		guiPlane.SetActive(guiPlaneInitial);
		continuePlane.SetActive(continuePlaneInitial);
		layoverPlane.SetActive(layoverPlaneInitial);
		
		hidden = false;
	}
	
	void IFbUtil.LoginSuccess()
	{
	
	}
	
	void IFbUtil.LoginFail(string error)
	{
		if (this == null)
			return;
	}
	
	void IFbUtil.PlayerInfoSuccess(PlayerInfo info)
	{
		
	}
	
	void IFbUtil.PlayerScoreSuccess(ScoreInfo info)
	{
		
	}
	
	void IFbUtil.FriendsScoreSuccess(List<ScoreInfo> info)
	{
		
	}
	
	void IFbUtil.PlayerAchievementsSuccess(List<AchievementInfo> info)
	{
		
	}
	
	void IFbUtil.PlayerPermissionsSuccess(Permissions info)
	{
		// The value is saved as "True" or "False".
		PlayerPrefs.SetString(FB_PERMISSIONS_KEY, info.hasAllFbPermissions().ToString());
	}
	
	void IFbUtil.PostScoreSuccess(bool success, int errorCode)
	{
		if(success)
		{
			// topScore is raised only once the post succeeds, and the next SaveResults compares
			// against it.
			ApplicationData.instance.topScore = score.GetScore();
		}
		// The permissions are refreshed when the cached write flag disagrees with the result. For
		// example, write cached as true but the post failed, or write cached as false but the post
		// succeeded.
		if (ApplicationData.instance.fbPermission.write ^ success)
			fbUtil.GetPermissions();
	}
	
	void IFbUtil.PostAchievementSuccess(bool success, int errorCode)
	{
		if(success)
		{
			// Uses the url field as it stands when the callback arrives.
			ApplicationData.instance.UnlockedAchievement(url);	
		}
		
		if (ApplicationData.instance.fbPermission.write ^ success)
			fbUtil.GetPermissions();
	}
	
	public bool isPlayerStar {
		get {
			return ApplicationData.instance.isPlayerStar;
		}
	}
	#endregion

	#region UnityCallbacks
	void Awake ()
	{
		// A missing inspector reference is logged instead of thrown, and InitializePlanes may then
		// stop partway.
		try {
			appData = ApplicationData.instance;
			gameOverController = gameOverPlane.GetComponent<GameOverController>() ;
			InitializePlanes();
		} catch (Exception e) {
			Debug.LogError("Cannot find reference in game controller: " + e.Message);
		}
		
	}

	void Start()
	{
		// If InitializePlanes swapped the GUI for the help plane, the session is not started here.
		if (guiPlane.activeInHierarchy)
			GameStarted();

		//force disable screen sleep so user won't accidentaly sleep the system
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
	}

	public void GameStarted () {
		// Arms the extra life for this session; PlayerIsDead clears it after one use.
		ApplicationData.instance.PlayerExtraLifeRemaining = true;
		if(ApplicationData.instance.InventoryHasExtraLife)
			Toast.instance.Show(TextStrings.Billing.ExtralifeForever + " : " + TextStrings.Dialogs.Yes, true, 2f);
		// All three timers start together, so the first flip and the first speed-up both come
		// about 60 seconds in.
		timeStart = Time.time;
		lastFlip = Time.time;
		lastBgSpeedIncrease = Time.time;
		flipShader.Initialize ();
		// The FB methods below use fbUtil, so they need GameStarted to have run first.
		fbUtil = new FbUtil(this, false, false, false, false, false);
		WelrinorGoogleAnalytics.instance.TrackAppview ("GameOn");

		// Handlers are added only when recording is allowed, and OnDestroy removes them under the
		// same check.
		if(ApplicationData.instance.canRecordVideo())
		{
			Everyplay.ReadyForRecording += HandleReadyForRecording;
			Everyplay.RecordingStarted += HandleRecordingStarted;
			Everyplay.RecordingStopped += HandleRecordingStopped;
			
			Debug.Log("Recording going to start");
			Everyplay.StartRecording();
		}
	}

	void FixedUpdate ()
	{
		// The interval must be strictly exceeded: with lastFlip at 10, the flip happens on the
		// first fixed step after Time.time 70.
		if (Time.time - lastFlip > FLIP_BG_SEC) {
			flipShader.Flip ();
			lastFlip = Time.time;
		}

		if (Time.time - lastBgSpeedIncrease > INCREASE_BG_SPEED) {
			flipShader.IncreaseSpeed(6f);
			lastBgSpeedIncrease = Time.time;
		}
	}
	
	void OnDestroy()
	{
		// Checks the ApplicationData instance for null before use during teardown.
		if(ApplicationData.instance != null && ApplicationData.instance.canRecordVideo())
		{
			if(Everyplay.IsRecording())
			{
				Everyplay.StopRecording();
			}
			Everyplay.ReadyForRecording -= HandleReadyForRecording;
			Everyplay.RecordingStarted -= HandleRecordingStarted;
			Everyplay.RecordingStopped -= HandleRecordingStopped;
		}
	}
	#endregion
	
	#region Video Recording
	
	private void HandleRecordingStopped()
	{
		Debug.Log("HandleRecordingStopped: DeActivating recording");
		if (recordingPlane != null) {
			recordingPlane.SetActive(false);
		}
	}
	
	private void HandleRecordingStarted()
	{
		Debug.Log("HandleRecordingStarted recording");
		if (recordingPlane != null) {
			recordingPlane.SetActive(true);
		}		
	}
	
	private void HandleReadyForRecording (bool granted)
	{
		Debug.Log("------Ready to Record ---- " + granted);
		// Starts recording only when it was granted, is not already running and the game over
		// screen is not showing.
		if(granted && ApplicationData.instance != null && ApplicationData.instance.canRecordVideo() && !Everyplay.IsRecording())
		{
			if( gameOverPlane != null && !gameOverPlane.activeInHierarchy)
				Everyplay.StartRecording();
		}
		
	}
	#endregion

	public void PlayerBumped()
	{
		bumpCount++;
	}

	public void AddScore(int deltaScore)
	{
		score.AddScore(deltaScore);
	}

	#region PauseHelpHandling

	public void PauseGameNoLayover()
	{
		FlipPause (true);
	}

	public void OnPause ()
	{
		WelrinorGoogleAnalytics.instance.TrackEvent ("Button", "PauseButton", null, null);
		layoverPlane.SetActive(true);
		FlipPause (true);
	}

	public void OnPlay ()
	{
		WelrinorGoogleAnalytics.instance.TrackEvent ("Button", "PlayButton", null, null);
		FlipPause (false);
		layoverPlane.SetActive(false);

	}
	#endregion

	#region Continue/Game Over Handling

	public void PlayerIsDead ()
	{
		playerController.Death ();

		// The extra life is used at most once per session: the flag is cleared, so a second death
		// goes to the continue path.
		if (ApplicationData.instance.InventoryHasExtraLife && ApplicationData.instance.PlayerExtraLifeRemaining) {
			Invoke("PlayAlive",DELAY_EXTRA_LIFE);
			Toast.instance.Show(TextStrings.Billing.Using + " " + TextStrings.Billing.ExtralifeForever, true, 2f);
			ApplicationData.instance.PlayerExtraLifeRemaining = false;
		} else {
			// The interstitial is shown only once the app session count exceeds
			// Constants.Config.CONTINUE.
			if(this!=null && gameObject.activeInHierarchy && AdvManager.instance != null && LocalAnalytics.instance.GetAppSessionCount() > Constants.Config.CONTINUE)
				AdvManager.instance.ShowInterstitial(false);
			
			Invoke("EnableContinuePlane",DELAY_GAME_OVER_SCREEN);	
		}
	}

	private void PlayAlive ()
	{
		// A negative score is reset before the revive.
		if (score.GetScore() < 0)
			score.Reset ();
		
		playerController.gameObject.SetActive (true);
		FlipContinue (false);

		// Every object tagged Enemy is destroyed, and the spawner stays off for CONTINUE_DELAY so
		// the revived player starts on a clear field.
		GameObject[] obstacles = GameObject.FindGameObjectsWithTag ("Enemy");
		foreach (GameObject obs in obstacles) {
			Destroy (obs);
		}
		enemySpawner.SetActive (false);
		Invoke ("ActivateEnemySpawner", CONTINUE_DELAY);
	}

	private void FlipContinue (bool isPaused)
	{
		// true pauses recording, shows the continue plane and hides the GUI; false reverses this
		// and resumes a paused recording.
		FlipRecording (isPaused);
		continuePlane.SetActive (isPaused);
		guiPlane.SetActive (!isPaused);
	}

	/// <summary>
	/// Enables the continue plane.
	/// </summary>
	public void EnableContinuePlane ()
	{

		// With a table of three prices, continues are offered at counts 0, 1 and 2, and the fourth
		// death goes straight to GameOver.
		if (continueCount < Constants.Coins.CONTINUE_UNIT.Length) {
			FlipContinue (true);

		} else
			GameOver ();
	}

	private void ActivateEnemySpawner ()
	{
		enemySpawner.SetActive (true);
	}

	public void Continue ()
	{

		// The charge depends on how many continues were already bought, and continueCount rises
		// only when the charge succeeds.
		if (CoinManager.instance.SubtractIncBuyEvent (CoinEventsManager.IncBuyEvents.Continue, continueCount)) {
			continueCount++;
			PlayAlive ();
			if (audio != null)
				audio.Play ();
		} else {
			// When the charge fails, the buy-coins plane is shown with the amount for the same
			// continue count.
			BuyCoinsPlane buycoins = buyCoinsPlane.GetComponent<BuyCoinsPlane>();
			if(buycoins != null)
			{
				buycoins.Show(CoinManager.instance.GetIncEventCoinValue(CoinEventsManager.IncBuyEvents.Continue, continueCount));
			}
		}
		
	}
	#endregion

	public void GameOver ()
	{
		// Resumes a paused recording so the game over screen can be captured.
		FlipRecording (false);

		gameOverPlane.SetActive (true);
		guiPlane.SetActive (false);
		layoverPlane.SetActive (false);
		continuePlane.SetActive (false);

		// timeOfPlay is stored in a field because SaveResults passes it to UnlockTimeSurvival.
		timeOfPlay = Time.time - timeStart;
		ApplicationData.instance.gameState.score = score.GetScore ();
		ApplicationData.instance.gameState.bumpCount = bumpCount;
		ApplicationData.instance.gameState.timeOfPlay = timeOfPlay;
		SaveResults ();
	}
	
	private void SaveResults ()
	{
		bool hiScorePosted = false;
		bool achievementPosted = false;
		// The score must beat topScore strictly; a tie posts nothing.
		if (score.GetScore () > ApplicationData.instance.topScore) {
			hiScorePosted = true;
			PostHighScore ();
		}
		// Achievements are skipped only when a high score was just posted while logged in without
		// write permission. In that case PostHighScore has already started LoginAndPostScore.
		if ((!FB.IsLoggedIn || appData.fbPermission.write) || hiScorePosted == false) {
			// The else-if chain unlocks at most one achievement per game over, trying kills first,
			// then survival time, then score.
			if(UnlockKillCount(bumpCount)){
				achievementPosted = true;
			}
			else if (UnlockTimeSurvival (timeOfPlay)) {
				achievementPosted = true;
			}
			else if (UnlockScore (score.GetScore ())) {
				achievementPosted = true;
			}	
		}
		
		// If no Unlock method has fired, url is still null, nothing matches, and null is passed as
		// the achievement.
		gameOverController.GameOver (hiScorePosted, achievementPosted, score.GetScore (),getAchievementFromUrl(url));
		enemySpawner.SetActive (false);
		// The spawner is destroyed, so this session cannot be revived again.
		Destroy (enemySpawner);

	}
	
	/// <summary>
	/// Sets the layover, to pause the game without setting overpane
	/// </summary>
	public void SetLayover ()
	{
		layoverPlane.SetActive (true);
	}
	
	/// <summary>
	/// Gets the achievement from url.
	/// </summary>
	/// <returns>
	/// The achievement from URL.
	/// </returns>
	/// <param name='url'>
	/// URL.
	/// </param>
	private Achievement getAchievementFromUrl(string url)
	{
		// Returns the first achievement whose url equals the given one, or null if none does.
		foreach(Achievement achievement in ApplicationData.instance.achievements){
			if(achievement.url.Equals(url)){
				return achievement;
			}
		}
		return null;
	}
	
	#region FB

	public void FbLoginWrite()
	{
		// Login is requested when the player is not logged in or lacks write permission.
		if (!FB.IsLoggedIn || !ApplicationData.instance.fbPermission.write)
		{
			fbUtil.Login(true,false,false,false,true,false);
		}
	}
	
	public void FbLoginAll()
	{
		if (!FB.IsLoggedIn || !ApplicationData.instance.fbPermission.hasAllFbPermissions())
		{
			fbUtil.Login(true,false,false,false,true,false);
		}
	}
	
	public void FbShareScreenshot()
	{
		if (FB.IsLoggedIn && ApplicationData.instance.fbPermission.write)
		{
			StartCoroutine("PostScreenshot");
		}
		else
			FbLoginWrite();
	}
	
	private string getScreenShotFilePath()
	{
		return Application.isEditor ? SCREENSHOT_FILENAME : System.IO.Path.Combine(Application.persistentDataPath, SCREENSHOT_FILENAME);
	}

	private IEnumerator PostScreenshot()
	{
		// Waits until the frame is fully rendered before capturing.
		yield return new WaitForEndOfFrame();
		// An earlier share's file goes first, so only this capture can be posted.
		File.Delete(getScreenShotFilePath());
		Application.CaptureScreenshot(SCREENSHOT_FILENAME);
		// Gives the capture one frame to write its file; if the file is not there yet, nothing is
		// posted.
		yield return null;
		if (File.Exists(getScreenShotFilePath()))
		{
			fbUtil.PostPhoto(File.ReadAllBytes(getScreenShotFilePath()));
		}
	}
	
	private void PostHighScore()
	{
		if (FB.IsLoggedIn)
		{
            // When logged in, the local record is written before the post, while topScore waits
            // for PostScoreSuccess.
            ObscuredPrefs.SetLong(LOCAL_TOPSCORE_KEY, score.GetScore());

			if(!appData.fbPermission.write)
				fbUtil.LoginAndPostScore(score.GetScore());
			else
				fbUtil.PostScore(score.GetScore());
		}
		else
		{
			ApplicationData.instance.topScore = score.GetScore();
            ObscuredPrefs.SetLong(LOCAL_TOPSCORE_KEY, score.GetScore());
		}
	}

	private void PostAchievement(string url, string text="")
	{
		if (FB.IsLoggedIn)
		{
			if(!appData.fbPermission.write)	
				fbUtil.LoginAndPostAchievement(url, text);
			else
				fbUtil.PostAchievement(url, text);
		}
		else
		{
			// Offline unlocks are saved in PlayerPrefs under the URL itself as the key.
			PlayerPrefs.SetString(url, true.ToString());
			appData.UnlockedAchievement(url);
		}
	}

	private bool UnlockKillCount(int numBumps)
	{
		// Example: 30 bumps with Slayer already unlocked skips Massacrer (under 500) and Slayer,
		// then posts Assassin. Only one tier is posted per call.
		if(numBumps >= 500 && !appData.IsAchievementUnlocked(ACHIEVEMENT_BUMP_MASSACRER))
		{
			PostAchievement(ACHIEVEMENT_BUMP_MASSACRER);
			url = ACHIEVEMENT_BUMP_MASSACRER;
			return true;
		}
		else if(numBumps >= 25 && !appData.IsAchievementUnlocked(ACHIEVEMENT_BUMP_SLAYER))
		{
			PostAchievement(ACHIEVEMENT_BUMP_SLAYER);
			url = ACHIEVEMENT_BUMP_SLAYER;
			return true;
		}
		else if(numBumps >= 10 && !appData.IsAchievementUnlocked(ACHIEVEMENT_BUMP_ASSASSIN))
		{
			PostAchievement(ACHIEVEMENT_BUMP_ASSASSIN);
			url = ACHIEVEMENT_BUMP_ASSASSIN;
			return true;
		}
		else if(numBumps >= 1 && !appData.IsAchievementUnlocked(ACHIEVEMENT_BUMP_HUNTER))
		{
			PostAchievement(ACHIEVEMENT_BUMP_HUNTER);
			url = ACHIEVEMENT_BUMP_HUNTER;
			return true;
		}
		return false;
	}

	private bool UnlockTimeSurvival(float timeOfPlay)
	{
		// Thresholds are seconds of scaled play time: 3600, 600, 180, 60 and 15.
		if(timeOfPlay >= 3600f && !appData.IsAchievementUnlocked(ACHIEVEMENT_TIME_INVINCIBLE))
		{
			PostAchievement(ACHIEVEMENT_TIME_INVINCIBLE);
			url = ACHIEVEMENT_TIME_INVINCIBLE;
			return true;
		}
		else if(timeOfPlay >= 600f && !appData.IsAchievementUnlocked(ACHIEVEMENT_TIME_IMMORTAL))
		{
			PostAchievement(ACHIEVEMENT_TIME_IMMORTAL);
			url = ACHIEVEMENT_TIME_IMMORTAL;
			return true;
		}
		else if(timeOfPlay >= 180f && !appData.IsAchievementUnlocked(ACHIEVEMENT_TIME_INVULNERABLE))
		{
			PostAchievement(ACHIEVEMENT_TIME_INVULNERABLE);
			url = ACHIEVEMENT_TIME_INVULNERABLE;
			return true;
		}
		else if(timeOfPlay >= 60f && !appData.IsAchievementUnlocked(ACHIEVEMENT_TIME_UNBEATABLE))
		{
			PostAchievement(ACHIEVEMENT_TIME_UNBEATABLE);
			url = ACHIEVEMENT_TIME_UNBEATABLE;
			return true;
		}
		else if(timeOfPlay >= 15f && !appData.IsAchievementUnlocked(ACHIEVEMENT_TIME_SURVIVOR))
		{
			PostAchievement(ACHIEVEMENT_TIME_SURVIVOR);
			url = ACHIEVEMENT_TIME_SURVIVOR;
			return true;
		}
		return false;
	}

	private bool UnlockScore(long score)
	{
		// Example: a score of 3500 with Rampage unlocked skips Godlike and Rampage, then posts
		// Killing Spree.
		if(score >= 10000L && !appData.IsAchievementUnlocked(ACHIEVEMENT_SCORE_GODLIKE))
		{
			PostAchievement(ACHIEVEMENT_SCORE_GODLIKE);
			url = ACHIEVEMENT_SCORE_GODLIKE;
			return true;
		}
		else if(score >= 3000L && !appData.IsAchievementUnlocked(ACHIEVEMENT_SCORE_RAMPAGE))
		{
			PostAchievement(ACHIEVEMENT_SCORE_RAMPAGE);
			url = ACHIEVEMENT_SCORE_RAMPAGE;
			return true;
		}
		else if(score >= 1000L && !appData.IsAchievementUnlocked(ACHIEVEMENT_SCORE_KILLINGSPREE))
		{
			PostAchievement(ACHIEVEMENT_SCORE_KILLINGSPREE);
			url = ACHIEVEMENT_SCORE_KILLINGSPREE;
			return true;
		}
		else if(score >= 100L && !appData.IsAchievementUnlocked(ACHIEVEMENT_SCORE_SHOOTER))
		{
			PostAchievement(ACHIEVEMENT_SCORE_SHOOTER, "");
			url = ACHIEVEMENT_SCORE_SHOOTER;
			return true;
		}
		return false;
	}
	#endregion

	#region Helpers
	private void FlipRecording(bool isPaused)
	{
		// Pausing hides the recording indicator whether or not a recording is running.
		if (isPaused)
		{
			if(ApplicationData.instance.canRecordVideo() && Everyplay.IsRecording())
			{
				Everyplay.PauseRecording();
			}
			
			if (recordingPlane != null) {
				recordingPlane.SetActive(false);
			}
		}
		else if(ApplicationData.instance.canRecordVideo() && Everyplay.IsPaused())
		{
			Everyplay.ResumeRecording();
			recordingPlane.SetActive(true);
		}
			
	}
			
	private void FlipPause(bool isPaused)
	{			
		if (isPaused) {
			// timeScale 0 also halts Time.time, so timeOfPlay and the background timers do not
			// advance while paused.
			Time.timeScale = 0.0f;
			pauseButton.enable = false;
			playButton.enable = true;
			score.Hide ();
			coinStatusGUIPlane.SetActive(false);
		} else {
			Time.timeScale = 1.0f;
			pauseButton.enable = true;
			playButton.enable = false;
			score.Show ();
			coinStatusGUIPlane.SetActive(true);
		}

		FlipRecording(isPaused);
	}
	
	private void InitializePlanes ()
	{
		gameOverPlane.SetActive (false);
		guiPlane.SetActive (true);
		layoverPlane.SetActive  (false);
		recordingPlane.SetActive (false);
		continuePlane.SetActive(false);
		buyCoinsPlane.SetActive (false);
		
		// The help plane can take the GUI's place on load, and Start then skips GameStarted.
		if(helpPlane != null)
		{
			HelpPlane hp = helpPlane.GetComponent<HelpPlane>();
			if(hp != null && hp.CheckVisibility(guiPlane))
			{
				helpPlane.SetActive (true);
				guiPlane.SetActive(false);
			}
		}
			
		// Starts the scene unpaused at timeScale 1 with the pause button enabled.
		FlipPause (false);
	}
	#endregion
}
