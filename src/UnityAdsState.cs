/*
 * Wraps Unity Ads as a persistent singleton with one zone for interstitials and one for video.
 * ShowAd blocks input through AdvManager before showing, and the shared result callback unblocks
 * it whatever the outcome. Both calls pass stopTime false, so Time.timeScale stays unchanged.
 */
using System;
using UnityEngine;
using UnityEngine.Advertisements;

public class UnityAdsState : MonoBehaviour {

	public const string INTERSTITIAL_ZONE = "pictureZone";
	public const string VIDEO_ZONE = "defaultVideoAndPictureZone";

	public static UnityAdsState instance;

	/// <summary>
	/// Sets the SDK log level and is passed as the test flag to Initialize.
	/// </summary>
	public bool testMode = true;

	private void Awake() {
		if (instance) {
			Destroy (gameObject);
		} else {
			DontDestroyOnLoad(gameObject);
			instance = this;
		}
	}

	private void Start ()
	{
		if (Advertisement.isSupported) {
			if (testMode) {
				Advertisement.debugLevel = Advertisement.DebugLevel.DEBUG;
			} else {
				Advertisement.debugLevel = Advertisement.DebugLevel.ERROR;
			}
			
			Advertisement.allowPrecache = true;
			Advertisement.Initialize ("YOUR_UNITY_ADS_GAME_ID", testMode);
		} else {
			Debug.LogWarning ("UnityAds: Platform not supported");
		}
	}

	public bool IsInterstitialReady() {
		return Advertisement.isSupported && Advertisement.isReady(INTERSTITIAL_ZONE);
	}

	public bool IsVideoReady() {
		return Advertisement.isSupported && Advertisement.isReady(VIDEO_ZONE);
	}

	public void ShowInterstitial() {
		ShowAd (INTERSTITIAL_ZONE);
	}

	public void ShowVideo() {
		ShowAd (VIDEO_ZONE);		
	}

	/// <summary>
	/// A single static callback serves every ad. It ignores the result, so finished, skipped and
	/// failed ads all unpause.
	/// </summary>
	private static Action<ShowResult> resultCallBack = (result) => {
		AdvManager.instance.PauseGame (false, false);
	};
	private void ShowAd(string zone) {
		if (Advertisement.isSupported && Advertisement.isReady (zone)) {
			AdvManager.instance.PauseGame (true, false);
			Debug.Log ("Showing unity ad: " + zone);
			// pause false leaves pausing to the SDK off, because PauseGame already handles it.
			Advertisement.Show (zone, new ShowOptions { 
				pause = false, 
				resultCallback = resultCallBack
			});
		}
		else {
			// When not ready, only a log line is written and no pause happens.
			Debug.Log (zone + ": Unity Ad is not ready: " +Advertisement.isSupported + " , "+Advertisement.isReady (zone));
		}
	}
}
