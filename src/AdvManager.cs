/*
 * Routes ad requests between Chartboost and Unity Ads, and blocks game input while an ad is on
 * screen. AdvManager is a persistent singleton. It gates video and interstitial requests on in-app
 * spend, then tries Chartboost first and falls back to UnityAdsState. ChartBoostListener, a second
 * persistent singleton, turns Chartboost display and dismiss events into PauseGame calls with
 * stopTime false. Those calls toggle the shared gamePaused state without touching Time.timeScale.
 * The callbacks dereference AdvManager.instance directly, so an AdvManager must already exist when
 * Chartboost events fire.
 */
using UnityEngine;
using ChartboostSDK;
using System;

public class AdvManager : MonoBehaviour {

	public static AdvManager instance;

	float timeStart;
	private DateTime lastInterstitialAdShownTime;
	/// <summary>
	/// PauseGame acts only when the requested state differs from this flag, so repeated pause or
	/// unpause calls are ignored.
	/// </summary>
	private bool gamePaused = false;
	/// <summary>
	/// When true, OnGUI draws manual ad test buttons.
	/// </summary>
	private bool testOnGUI = false;
	/// <summary>
	/// Time scale saved by the last pause that stopped time, and restored on the matching unpause.
	/// </summary>
	private float lastTimeScale = 1.0f;
#region Analytics
	public class AnalyticsStrings {
		public const string InterstitialNotAvailable = "NoAd";
		public const string InterstitialShown = "Show";
		public const string InterstitialClicked = "Click";
		public const string VideoStarted = "Started";
		public const string VideoCompleted = "Completed";
		public const string InstallReceived = "InstallReceived";
		public const string Chartboost = "Chartboost";
		public const string Revmob = "Revmob";
		public const string Upsight = "Upsight";
		public const string EveryplayGameAds = "EveryplayGameAds";
	}

	public enum AdNetwork { NONE, CHARTBOOST, UPSIGHT, UNITYADS};
#endregion

	private void Awake() {
		// A UnityEngine.Object converts to false when null or destroyed. A second copy, such as
		// one from a reloaded scene, therefore destroys its own game object and the first copy
		// stays.
		if ( instance ) {
			Destroy( this.gameObject);
		}
		else {
			DontDestroyOnLoad (this.gameObject);
			instance = this;

			timeStart = Time.time;
		}
	}

	private void Start () {
		// Prefetches and caches a rewarded video at the default location so HasVideo can later
		// find one ready.
		Chartboost.setShouldPrefetchVideoContent (true);
		Chartboost.cacheRewardedVideo (CBLocation.Default);
		Chartboost.setAutoCacheAds (true);
	}

	private void OnEnable() {
		// gamePaused starts false, so the first enable does nothing. A later re-enable clears any
		// leftover pause.
		PauseGame (false);
	}

	public bool CanShowVideo() {
		// Spend gate: a reported spend of 4.99 allows video, while 5 or more blocks it.
		return LocalAnalytics.instance.GetDollarsInAppPurchase () < 5;
	}

	public bool HasVideo(){
		return CanShowVideo() && (Chartboost.hasRewardedVideo (CBLocation.Default) || UnityAdsState.instance.IsVideoReady());
	} 
	
	/// <summary>
	/// Chartboost is tried before Unity Ads. The result is false when the spend gate fails or
	/// neither network has a video ready.
	/// </summary>
	public bool ShowVideo() {
		if (CanShowVideo() && Chartboost.hasRewardedVideo (CBLocation.Default)) {
			Chartboost.showRewardedVideo (CBLocation.Default);
			return true;
		}
		else if (CanShowVideo() && UnityAdsState.instance.IsVideoReady()) {
			UnityAdsState.instance.ShowVideo();
			return true;
		}
		return false;
	}

	public void ShowMoreApps(){
		Chartboost.showMoreApps (CBLocation.Default);
	}

	/// <summary>
	/// Pausing disables IMGUI input and EasyTouch. For example, with timeScale 0.5, pausing saves
	/// 0.5 and sets 0, and unpausing restores 0.5; stopTime false skips the time change.
	/// </summary>
	public void PauseGame(bool pause, bool stopTime = true) {
		if (pause != gamePaused) {
			gamePaused = pause;
			GUI.enabled = !pause;
			// EasyTouch is toggled only when its instance exists.
			if(EasyTouch.instance != null) {
				EasyTouch.SetEnabled(!pause);
			}
			if (stopTime) {
				if (pause) {
					lastTimeScale = Time.timeScale;
					Time.timeScale = 0;
				} else {
					Time.timeScale = lastTimeScale;
				}
			}
		}
	}

#region TESTING
	void OnGUI() {
		if (testOnGUI) {
			if ( GUI.Button ( new Rect (50, 100, 200, 100), "unity video")) {
				UnityAdsState.instance.ShowVideo();
			}
			if ( GUI.Button ( new Rect (50, 250, 200, 100), "unity inter")) {	
				UnityAdsState.instance.ShowInterstitial();
			}
			if ( GUI.Button ( new Rect (300, 250, 200, 100), "chartboost interst")) {
				Chartboost.showInterstitial (CBLocation.Default);
			}
			if ( GUI.Button ( new Rect (500, 250, 200, 100), "chartboost video")) {
				Chartboost.showRewardedVideo (CBLocation.Default);
			}
			if ( GUI.Button ( new Rect (600, 100, 200, 100), "Status")) {
				Toast.instance.Show("Video = " + CanShowVideo() + " Inter=" + CanShowInterstitial(), true, 5);
			}
		}
	}
#endregion
	public bool CanShowInterstitial() {
		return LocalAnalytics.instance.GetDollarsInAppPurchase() < 5;
	}

	/// <summary>
	/// forceShow skips the spend gate, but showing still depends on an ad being ready.
	/// </summary>
	public void ShowInterstitial(bool forceShow = false) {
		if (!CanShowInterstitial() && !forceShow) {
			Debug.Log("Returning interstitial advertisement. Cannot show to good user.");
			return;
		}
		ShowInterstitialInternal ();
	}

	/// <summary>
	/// The fallback order is Chartboost interstitial, Unity interstitial zone, then Unity video
	/// zone. If none is ready, only a NoAd analytics event is sent.
	/// </summary>
	private void ShowInterstitialInternal() {
		if (Chartboost.hasInterstitial (CBLocation.Default)) {
			Chartboost.showInterstitial (CBLocation.Default);
		}
		else if (UnityAdsState.instance.IsInterstitialReady()) {
			UnityAdsState.instance.ShowInterstitial();
		}
		else if (UnityAdsState.instance.IsVideoReady()){
			UnityAdsState.instance.ShowVideo();
		}
		else {
			WelrinorGoogleAnalytics.instance.TrackEvent("Advertisement", AdvManager.AnalyticsStrings.InterstitialNotAvailable, null);
		}
	}
}

public class ChartBoostListener : MonoBehaviour { 

	public static ChartBoostListener instance;

	/// <summary>
	/// The caching calls below run even on a duplicate, because Destroy takes effect only at the
	/// end of the frame.
	/// </summary>
	void Awake() {
		if (instance) {
			Destroy(this.gameObject);
		}
		else {
			DontDestroyOnLoad(this.gameObject);
			instance = this;
		}
		
		// Initialize the Chartboost plugin
		Chartboost.setAutoCacheAds (true);
		Chartboost.cacheInterstitial (CBLocation.Default);
		Chartboost.cacheMoreApps (CBLocation.Default);
		Chartboost.cacheRewardedVideo (CBLocation.Default);
	}
 
	void OnEnable() {
		// Display events pause and dismiss events unpause. OnDisable removes the same handlers, so
		// a disabled or destroyed listener stops reacting.
		Chartboost.didDisplayInterstitial += didDisplayInterstitial;
		Chartboost.didDismissInterstitial += didDismiss;
		Chartboost.didDisplayMoreApps += didDisplay;
		Chartboost.didDismissMoreApps += didDismiss;
		Chartboost.didDisplayRewardedVideo += didDisplay;
		Chartboost.didDismissRewardedVideo += didDismiss;
		Chartboost.didClickInterstitial += didClickInterstitialEvent;
	}
 
	void OnDisable() {
		Chartboost.didDisplayInterstitial -= didDisplayInterstitial;
		Chartboost.didDismissInterstitial -= didDismiss;
		Chartboost.didDisplayMoreApps -= didDisplay;
		Chartboost.didDismissMoreApps -= didDismiss;
		Chartboost.didDisplayRewardedVideo -= didDisplay;
		Chartboost.didDismissRewardedVideo -= didDismiss;
		Chartboost.didClickInterstitial -= didClickInterstitialEvent;
	}

	/// <summary>
	/// Pauses like the other display events, and also records a Show event labelled Chartboost.
	/// </summary>
	void didDisplayInterstitial(CBLocation location) {
		didDisplay (location);
		WelrinorGoogleAnalytics.instance.TrackEvent ("Advertisement", AdvManager.AnalyticsStrings.InterstitialShown, AdvManager.AnalyticsStrings.Chartboost);
	}

	void didDismiss(CBLocation location) {
		// stopTime false only re-enables input; Time.timeScale is left as it was.
		AdvManager.instance.PauseGame (false, false);
	}

	void didDisplay(CBLocation location) {
		AdvManager.instance.PauseGame (true, false);
	}
	
	void didClickInterstitialEvent(CBLocation location) {
		WelrinorGoogleAnalytics.instance.TrackEvent ("Advertisement", AdvManager.AnalyticsStrings.InterstitialClicked, AdvManager.AnalyticsStrings.Chartboost, 1);
	}
}
