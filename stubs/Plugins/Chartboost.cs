// Stand-in for the Chartboost SDK (ChartboostSDK): caching succeeds at once, showing plays, and dismisses on the next frame;
// a rewarded video is always completed. With auto-caching on (the SDK's default) a shown ad is cached again.
using System;
using System.Collections.Generic;

namespace ChartboostSDK
{
    public class CBLocation
    {
        readonly string name;
        CBLocation(string name) { this.name = name; }

        public static CBLocation locationFromName(string name) { return new CBLocation(name); }
        public override string ToString() { return name; }
    }

    public enum CBImpressionError { Internal, NoAdFound, NetworkFailure }

    public static class Chartboost
    {
        public static event Action<CBLocation> didCacheInterstitial;
        public static event Action<CBLocation, CBImpressionError> didFailToLoadInterstitial;
        public static event Action<CBLocation> didDismissInterstitial;
        public static event Action<CBLocation> didCacheRewardedVideo;
        public static event Action<CBLocation, CBImpressionError> didFailToLoadRewardedVideo;
        public static event Action<CBLocation, int> didCompleteRewardedVideo;
        public static event Action<CBLocation> didDismissRewardedVideo;

        static readonly HashSet<string> interstitials = new HashSet<string>();
        static readonly HashSet<string> videos = new HashSet<string>();
        static bool autoCache = true;

        internal static void Reset()
        {
            didCacheInterstitial = null; didFailToLoadInterstitial = null; didDismissInterstitial = null; didCacheRewardedVideo = null;
            didFailToLoadRewardedVideo = null; didCompleteRewardedVideo = null; didDismissRewardedVideo = null;
            interstitials.Clear(); videos.Clear(); autoCache = true;
        }

        public static void setAutoCacheAds(bool autoCacheAds) { autoCache = autoCacheAds; }

        public static void cacheInterstitial(CBLocation location)
        {
            interstitials.Add(location.ToString());
            if (didCacheInterstitial != null) didCacheInterstitial(location);
        }

        public static bool hasInterstitial(CBLocation location) { return interstitials.Contains(location.ToString()); }

        public static void showInterstitial(CBLocation location)
        {
            if (!interstitials.Remove(location.ToString())) return;
            UnityEngine.EngineHost.NextFrame(() =>
            {
                if (didDismissInterstitial != null) didDismissInterstitial(location);
                if (autoCache) cacheInterstitial(location);
            });
        }

        public static void cacheRewardedVideo(CBLocation location)
        {
            videos.Add(location.ToString());
            if (didCacheRewardedVideo != null) didCacheRewardedVideo(location);
        }

        public static bool hasRewardedVideo(CBLocation location) { return videos.Contains(location.ToString()); }

        public static void showRewardedVideo(CBLocation location)
        {
            if (!videos.Remove(location.ToString())) return;
            UnityEngine.EngineHost.NextFrame(() =>
            {
                // The reward passed is always 1 here, while the SDK passes the reward amount
                // configured for the location.
                if (didCompleteRewardedVideo != null) didCompleteRewardedVideo(location, 1);
                if (didDismissRewardedVideo != null) didDismissRewardedVideo(location);
                if (autoCache) cacheRewardedVideo(location);
            });
        }
    }
}
