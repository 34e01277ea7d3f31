// Stand-in for the Unity Ads plug-in (UnityEngine.Advertisements): supported; once initialized every zone is ready and a show finishes.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Finished }

    public class ShowOptions
    {
        public bool pause;
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        public enum DebugLevel { NONE, ERROR, DEBUG }

        public static DebugLevel debugLevel;
        public static bool allowPrecache;
        static bool initialized;

        public static bool isSupported { get { return true; } }

        public static void Initialize(string appId, bool testMode = false)
        {
            initialized = true;
            Debug.Log("UnityAds: initialized" + (testMode ? " in test mode" : ""));
        }

        /// <summary>
        /// Every zone is ready once Initialize has run. The real isReady stays false until an ad
        /// for the zone has loaded.
        /// </summary>
        public static bool isReady(string zoneId = null) { return initialized; }

        public static void Show(string zoneId = null, ShowOptions options = null)
        {
            if (!isReady(zoneId)) return;
            Debug.Log("UnityAds: ad shown in zone " + zoneId);
            if (options != null && options.resultCallback != null) options.resultCallback(ShowResult.Finished);
        }

        public static void ResetStandIn()
        {
            initialized = allowPrecache = false;
            debugLevel = DebugLevel.NONE;
        }
    }
}
