/*
 * Decides whether this ad object survives by comparing local analytics counts with thresholds
 * stored in PlayerPrefs, then destroys the game object at once, after a delay, or not at all.
 * Start runs Check right away when either threshold key exists, and otherwise after NEW_USER_DELAY
 * seconds. Check tries the video test first, then the interstitial test, then forced destruction,
 * and acts on the first that applies.
 */
using UnityEngine;

public class AdVisibility : MonoBehaviour {

	const float DESTROY_DELAY	= 3f;
	const float NEW_USER_DELAY	= 10f;

	public bool forceDestroyInterstitial;
	public bool forceDontDestroy;
	public bool checkInterstitial;
	public bool checkVideo;


    private int adThreshold;
    private int videoThreshold;

	public class DestroyResult {
		public bool destroy;
		public float delay;
		public DestroyResult(bool destroy = true, float delay = 0f) {
			this.destroy = destroy;
			this.delay = delay;
		}
	}

	// Use this for initialization
	void Start () {
	
		if(forceDontDestroy) {
			return;
		}

		if(PlayerPrefs.HasKey("INTERSTITIAL_THRESHOLD") || PlayerPrefs.HasKey("VIDEO_THRESHOLD")) {
			Check();

		} else {
			// Invoke finds the method by name, so renaming Check breaks this call.
			Invoke("Check", NEW_USER_DELAY);
		}
	}

	void Check() {

        // A missing key gives 0, which any non-negative count meets.
        adThreshold = PlayerPrefs.GetInt("INTERSTITIAL_THRESHOLD", 0);
        videoThreshold = PlayerPrefs.GetInt("VIDEO_THRESHOLD", 0);

		if(checkVideo && !VideoAdVisible())	{
			Debug.LogWarning("----- Destroying Now: " + name);
			Destroy(gameObject);
		
		} else if(checkInterstitial) {
			var result = InterstitialVisible();

			if(result.destroy) {
				if(result.delay > 0f) {
					Debug.LogWarning("----- Destroying Delay: " + name);
					Destroy(gameObject, result.delay);

				} else {
					Debug.LogWarning("----- Destroying Now: " + name);
					Destroy(gameObject);
				}
			}
		} else if(forceDestroyInterstitial) {
			Debug.LogWarning("----- Destroying by force: " + name);
			Destroy(gameObject);
		}
	}

	public DestroyResult InterstitialVisible() {

        // Purchases of 5 or more remove the ad at once. Otherwise both counts must reach the
        // threshold to keep it, and if either falls short it goes after DESTROY_DELAY seconds.
        if (LocalAnalytics.instance.GetDollarsInAppPurchase() >= 5)
        {
            return new DestroyResult(true);
        }

		if(LocalAnalytics.instance.GetAppSessionCount() >= adThreshold && LocalAnalytics.instance.GetAppNumTimesLevelPlayed() >= adThreshold) {
			return new DestroyResult(false);
        }

        return new DestroyResult(true, DESTROY_DELAY);
    }

	public bool VideoAdVisible() {
        return (LocalAnalytics.instance.GetAppSessionCount() >= videoThreshold && LocalAnalytics.instance.GetAppNumTimesLevelPlayed() >= videoThreshold);
    }
}
