// Stand-in for Google Mobile Ads / AdMob (GoogleMobileAds.Api): ads load at once, show at once and close on the next frame;
// an interstitial ad object is used once (a shown one fails to load again); a rewarded video is always watched to the end.
using System;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        /// <summary>
        /// Does nothing here; the SDK starts up on this call.
        /// </summary>
        public static void Initialize(string appId) { }
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() { return new AdRequest(); }
        }
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message;
    }

    public class Reward : EventArgs
    {
    }

    public class InterstitialAd
    {
        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdClosed;

        bool loaded, shown;

        public InterstitialAd(string adUnitId) { }

        public void LoadAd(AdRequest request)
        {
            if (shown)
            {
                if (OnAdFailedToLoad != null) OnAdFailedToLoad(this, new AdFailedToLoadEventArgs { Message = "Cannot reuse an interstitial ad" });
                return;
            }
            loaded = true;
            if (OnAdLoaded != null) OnAdLoaded(this, EventArgs.Empty);
        }

        public bool IsLoaded() { return loaded; }

        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            shown = true;
            // Closes on the next frame with no ad shown, unlike the SDK, where OnAdClosed waits
            // for the user to dismiss the ad.
            UnityEngine.EngineHost.NextFrame(() => { if (OnAdClosed != null) OnAdClosed(this, EventArgs.Empty); });
        }

        public void Destroy() { loaded = false; }
    }

    public class RewardBasedVideoAd
    {
        public static RewardBasedVideoAd Instance { get; private set; } = new RewardBasedVideoAd();
        internal static void Reset() { Instance = new RewardBasedVideoAd(); }

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdClosed;

        bool loaded;

        RewardBasedVideoAd() { }

        public void LoadAd(AdRequest request, string adUnitId)
        {
            loaded = true;
            if (OnAdLoaded != null) OnAdLoaded(this, EventArgs.Empty);
        }

        public bool IsLoaded() { return loaded; }

        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            UnityEngine.EngineHost.NextFrame(() =>
            {
                // Always rewards, unlike the SDK, which raises OnAdRewarded only when the video is
                // watched to the end.
                if (OnAdRewarded != null) OnAdRewarded(this, new Reward());
                if (OnAdClosed != null) OnAdClosed(this, EventArgs.Empty);
            });
        }
    }
}
