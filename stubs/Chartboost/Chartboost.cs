// Stand-in for the Chartboost ad plug-in (ChartboostSDK): cached ads per kind and location, shows that stay on screen until the next frame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ChartboostSDK
{
    public sealed class CBLocation
    {
        public static readonly CBLocation Default = new CBLocation("Default");
        readonly string name;
        CBLocation(string name) { this.name = name; }
        public override string ToString() { return name; }
    }

    public static class Chartboost
    {
        /// <summary>
        /// didClickInterstitial is never raised in this stub, since its ads take no clicks; the
        /// plug-in raises it when the user taps an interstitial.
        /// </summary>
        public static event Action<CBLocation> didDisplayInterstitial, didDismissInterstitial, didClickInterstitial;
        public static event Action<CBLocation> didDisplayMoreApps, didDismissMoreApps;
        public static event Action<CBLocation> didDisplayRewardedVideo, didDismissRewardedVideo;

        static readonly HashSet<string> cached = new HashSet<string>();
        static bool autoCache, visible;

        public static void setAutoCacheAds(bool autoCacheAds) { autoCache = autoCacheAds; }
        /// <summary>
        /// The flag is ignored here; the plug-in uses it to choose whether video content is
        /// prefetched.
        /// </summary>
        public static void setShouldPrefetchVideoContent(bool prefetch) { }
        public static bool isImpressionVisible() { return visible; }

        public static void cacheInterstitial(CBLocation location) { cached.Add("interstitial " + location); }
        public static void cacheMoreApps(CBLocation location) { cached.Add("more apps " + location); }
        public static void cacheRewardedVideo(CBLocation location) { cached.Add("rewarded video " + location); }
        public static bool hasInterstitial(CBLocation location) { return cached.Contains("interstitial " + location); }
        public static bool hasRewardedVideo(CBLocation location) { return cached.Contains("rewarded video " + location); }

        public static void showInterstitial(CBLocation location) { Show("interstitial", location, didDisplayInterstitial, didDismissInterstitial); }
        public static void showMoreApps(CBLocation location) { Show("more apps", location, didDisplayMoreApps, didDismissMoreApps); }
        public static void showRewardedVideo(CBLocation location) { Show("rewarded video", location, didDisplayRewardedVideo, didDismissRewardedVideo); }

        // An ad not cached yet is loaded first, as the plug-in does; it shows, stays on screen through the next frame's
        // Updates, closes in that frame's LateUpdate, and the next is cached when auto-caching.
        static void Show(string kind, CBLocation location, Action<CBLocation> displayed, Action<CBLocation> dismissed)
        {
            if (visible) return;
            // Here a show always succeeds, even with nothing cached, whereas the plug-in can fail
            // to load an ad and then shows nothing.
            cached.Remove(kind + " " + location);
            visible = true;
            Debug.Log("Chartboost: " + kind + " shown at " + location);
            if (displayed != null) displayed(location);
            if (screen == null)
            {
                screen = new GameObject("Chartboost").AddComponent<AdScreen>();
                UnityEngine.Object.DontDestroyOnLoad(screen.gameObject);
            }
            screen.shownAt = Time.realtimeSinceStartup;
            screen.close = () =>
            {
                visible = false;
                Debug.Log("Chartboost: " + kind + " closed at " + location);
                if (dismissed != null) dismissed(location);
                if (autoCache) cached.Add(kind + " " + location);
            };
        }

        static AdScreen screen;
        class AdScreen : MonoBehaviour
        {
            internal float shownAt;
            internal Action close;
            void LateUpdate()
            {
                if (close == null || Time.realtimeSinceStartup <= shownAt) return;
                Action c = close;
                close = null;
                c();
            }
        }

        public static void ResetStandIn()
        {
            cached.Clear();
            autoCache = visible = false;
            screen = null;
            didDisplayInterstitial = didDismissInterstitial = didClickInterstitial = null;
            didDisplayMoreApps = didDismissMoreApps = didDisplayRewardedVideo = didDismissRewardedVideo = null;
        }
    }
}
