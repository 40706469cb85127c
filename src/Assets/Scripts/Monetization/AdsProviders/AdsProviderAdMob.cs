/*
 * Connects AdsProvider to Google Mobile Ads. Start initializes the SDK with the app ID for the
 * running platform and sets up the interstitial object and the shared rewarded-video instance with
 * their event handlers. Cache methods start one load at a time per ad type, guarded by an
 * in-progress flag that the loaded and failed handlers clear; a failed load schedules a retry
 * after the configured delay. Show methods only succeed when an ad is loaded, storing the caller's
 * callbacks for the close and reward events to invoke.
 */
using System;
using System.Collections;
using UnityEngine;
using GoogleMobileAds.Api;

public class AdsProviderAdMob : AdsProvider
{
    [Header("IDs")]
    public string appIDAndroid = string.Empty;
    public string appIDiOS = string.Empty;
    public string interstitialAdID = string.Empty;
    public string rewardedAdID = string.Empty;

    [Header("Options")]
    public float videoCacheRetryDelay = 10;
    public float interstitialCacheRetryDelay = 10;
    
    // Internal
    RewardBasedVideoAd rewardedAd;
    InterstitialAd interstitialAd;

    Coroutine delayedVideoRequesterRoutine;
    Coroutine delayedInterstitialRequesterRoutine;

    Action OnInterstitialClosed;
    Action OnRewardedVideoFinished;
    Action OnRewardedVideoClosed;

    /// <summary>
    /// True from a load request until its loaded or failed event; while set, cache calls return
    /// without another request.
    /// </summary>
    bool isCachingVideo = false;
    bool isCachingInterstitial = false;

    private void Start()
	{
        // iPhone players use appIDiOS; every other platform, the editor included, uses
        // appIDAndroid.
        MobileAds.Initialize(Application.platform == RuntimePlatform.IPhonePlayer ? appIDiOS : appIDAndroid);

        InitializeInterstitialAdInstance();
        InitializeRewardedAdInstance();
	}

    void InitializeInterstitialAdInstance()
    {
        interstitialAd = new InterstitialAd(interstitialAdID);
        interstitialAd.OnAdLoaded += InterstitiailAd_OnAdLoaded;
        interstitialAd.OnAdFailedToLoad += InterstitiailAd_OnAdFailedToLoad;
        interstitialAd.OnAdClosed += InterstitialAd_OnAdClosed;
    }

    /// <summary>
    /// MoveTowards clamps the accumulated unscaled time at delay, so the loop ends exactly at it
    /// and a timeScale of 0 does not stretch the wait. E.g. delay 10 at about 60 frames per second
    /// ends after roughly 600 frames.
    /// </summary>
    IEnumerator DelayedInterstitialAdRequest(float delay)
    {
        var time = 0f;
        while(time < delay)
        {
            time = Mathf.MoveTowards(time, delay, Time.unscaledDeltaTime);
            yield return null;
        }

        CacheInterstitial();
    }

    /// <summary>
    /// Stopping the earlier coroutine keeps at most one pending retry per ad type.
    /// </summary>
    void StartDelayedInterstitialAdRequest()
    {
        if (delayedInterstitialRequesterRoutine != null)
        {
            StopCoroutine(delayedInterstitialRequesterRoutine);
        }

        delayedInterstitialRequesterRoutine = StartCoroutine(DelayedInterstitialAdRequest(interstitialCacheRetryDelay));
    }

    private void InterstitiailAd_OnAdFailedToLoad(object sender, AdFailedToLoadEventArgs e)
    {
        Debug.LogWarning("AdMob: Failed to load interstitial ad, trying again in 10 sec. Error: " + e.Message);

        StartDelayedInterstitialAdRequest();
        // The flag is cleared after scheduling; the retry runs in a later frame, where
        // CacheInterstitial sees it cleared and issues the request.
        isCachingInterstitial = false;
    }

    private void InterstitiailAd_OnAdLoaded(object sender, EventArgs e)
    {
        Debug.Log("AdMob: successfully loaded interstitial ad: " + e);
        isCachingInterstitial = false;
    }

    void InterstitialAd_OnAdClosed(object sender, EventArgs e)
    {
        interstitialAd.Destroy(); // an interstitial shows once: the next one is a new ad object
        // The fresh object is in place before the caller's close callback runs, so a cache call
        // made from that callback loads into the new ad.
        InitializeInterstitialAdInstance();
        InvokeIfNotNull(OnInterstitialClosed);
    }

    void InitializeRewardedAdInstance()
    {
        // RewardBasedVideoAd.Instance is one shared object, so its events are subscribed once here
        // and its load requests carry rewardedAdID.
        rewardedAd = RewardBasedVideoAd.Instance;

        rewardedAd.OnAdFailedToLoad += RewardedAd_OnAdFailedToLoad;
        rewardedAd.OnAdRewarded += RewardedAd_OnAdRewarded;
        rewardedAd.OnAdClosed += RewardedAd_OnAdClosed;
        rewardedAd.OnAdLoaded += RewardedAd_OnAdLoaded;
    }

    IEnumerator DelayedRewardedAdRequest(float delay)
    {
        var time = 0f;
        while (time < delay)
        {
            time = Mathf.MoveTowards(time, delay, Time.unscaledDeltaTime);
            yield return null;
        }

        CacheVideo();
    }

    void StartDelayedVideoAdRequest()
    {
        if(delayedVideoRequesterRoutine != null)
        {
            StopCoroutine(delayedVideoRequesterRoutine);
        }

        delayedVideoRequesterRoutine = StartCoroutine(DelayedRewardedAdRequest(videoCacheRetryDelay));
    }

    private void RewardedAd_OnAdClosed(object sender, EventArgs e)
    {
        Debug.Log("AdMob: rewarded video closed: " + e);

        InvokeIfNotNull(OnRewardedVideoClosed);
    }

    private void RewardedAd_OnAdLoaded(object sender, EventArgs e)
    {
        Debug.Log("AdMob: video loaded successfully: " + e);
        isCachingVideo = false;
    }

    /// <summary>
    /// The reward event, not the close event, triggers the finished-watching callback.
    /// </summary>
    private void RewardedAd_OnAdRewarded(object sender, Reward e)
    {
        Debug.Log("AdMob: rewarded video reward successfull: " + e);

        InvokeIfNotNull(OnRewardedVideoFinished);
    }

    private void RewardedAd_OnAdFailedToLoad(object sender, AdFailedToLoadEventArgs e)
    {
        Debug.LogWarning("AdMob: Failed to load video, trying again " + videoCacheRetryDelay.ToString("0.0") + "sec. Error: " + e.Message);

        StartDelayedVideoAdRequest();
        isCachingVideo = false;
    }

    public override void CacheInterstitial ()
	{
        if (isCachingInterstitial)
            return;

        isCachingInterstitial = true;

        var request = new AdRequest.Builder().Build();
        interstitialAd.LoadAd(request);
    }
	
	public override void CacheVideo()
	{
        if (isCachingVideo)
            return;

        isCachingVideo = true;
        
        var request = new AdRequest.Builder().Build();
        rewardedAd.LoadAd(request, rewardedAdID);
    }
	
	/// <summary>
	/// Returns false without storing OnClosed when nothing is loaded.
	/// </summary>
	public override bool ShowInterstitial(Action OnClosed)
	{
        if (interstitialAd.IsLoaded())
        {
            OnInterstitialClosed = OnClosed;
            interstitialAd.Show();
            return true;
        }

        return false;
	}
	
	public override bool ShowVideo(Action OnFinishedWatching, Action OnClosed)
    {
        if(rewardedAd.IsLoaded())
        {
            OnRewardedVideoFinished = OnFinishedWatching;
            OnRewardedVideoClosed = OnClosed;
            rewardedAd.Show();

            return true;
        }

        return false;
    }

    void InvokeIfNotNull(Action action)
    {
        if(action != null)
        {
            action();
        }
    }
}
