/*
 * Chooses which ad provider shows interstitials and rewarded videos, and throttles how often they
 * appear. Initialize picks the highest-priority provider for each ad type, builds weighted ranges
 * from each provider's platform weights, starts the first caching pass and sets the first due
 * times. Each show call goes through the current provider with a closed or finished handler here;
 * those handlers run the caller's callback, restore the global volume, then draw a new provider by
 * weight and cache its next ad. Interstitial timing is kept per location ID, and a remove-all-ads
 * popup can take an interstitial's place when its own interval has passed.
 */
using System.Collections;

using UnityEngine;
using System;
using System.Collections.Generic;

public class AdsManager : PersistentManager<AdsManager>
{
    #region Public Sturct

    /// <summary>
    /// Half-open range [min, max) on the cumulative weight line; a zero-weight provider gets an
    /// empty span and is never drawn.
    /// </summary>
    public class WeightSpan
    {
        public float min, max;

        public WeightSpan(float min, float max)
        {
            this.min = min;
            this.max = max;
        }

        public bool Contains(float x)
        {
            return x >= min && x < max;
        }
    }

    [Serializable]
    public class ProviderEntryPlatformConfiguration
    {
        [Header("Weights")]
        public float intersitialWeight;
        public float videoWeight;

        [Header("Priorities")]
        public int intersitialPriority;
        public int videoPriority;
    }

    [Serializable]
    public class ProviderEntry
    {
        public string name;

        public ProviderEntryPlatformConfiguration iOS;
        public ProviderEntryPlatformConfiguration android;

        [Header("References")]
        public AdsProvider provider;

        public WeightSpan intersitialWeightSpan;
        public WeightSpan videoWeightSpan;

        /// <summary>
        /// The iOS settings apply only on an iPhone player; every other platform, the editor
        /// included, reads the android settings.
        /// </summary>
        ProviderEntryPlatformConfiguration platform { get { return Application.platform == RuntimePlatform.IPhonePlayer ? iOS : android; } }

        public float intersitialWeight { get { return platform.intersitialWeight; } }
        public float videoWeight { get { return platform.videoWeight; } }

        public int intersitialPriority { get { return platform.intersitialPriority; } }
        public int videoPriority { get { return platform.videoPriority; } }
    }

    #endregion

    #region Public Constants

    /// <summary>
    /// Location IDs passed to ShowInterstitial; each has its own minimum delay, and any other ID is
    /// never throttled by time.
    /// </summary>
    public const string INTERSITIAL_LOCATION_GAMEOVER = "oaisjd9siaidas";
    public const string INTERSITIAL_LOCATION_WELLDONE = "vn23ujd23ijkqs";

    #endregion

    #region Private fields

    private float nextIntersitialTimeGameOver = 0f;
    private float nextIntersitialTimeWellDone = 0f;
    /// <summary>
    /// Absolute Time.time values before which the matching interstitial or popup is not shown.
    /// </summary>
    private float nextRemoveAllAdsPopup = 0f;

    private bool initialized = false;
    /// <summary>
    /// Set while a video is showing; it blocks further ShowVideo calls unless skipWaiting is
    /// passed, and is cleared by the video close or finish handler or by a failed show.
    /// </summary>
    private bool waitingForVideo = false;

    /// <summary>
    /// Countdown in unscaled seconds read by GetTimeUntilVideoAvialable; at or below zero once the
    /// timer ends.
    /// </summary>
    private float timeUntilVideoAvialable = 0f;

    #endregion

    [Header("Timings")]
	public float intersitialMinimumDelayGameOver = 60f;
    public float intersitialMinimumDelayWellDone = 180f;

    public float removeAllAdsPopupInterval = 900;

    public float timeBetweenVideoUses = 120f;

    #region References

    [Header("References")]
    public AdsProvider intersitialFallbackProvider;
    public AdsProvider videoFallbackProvider;

	public AdsProvider intersitialActiveProvider;

	public AdsProvider videoActiveProvider;

    public List<ProviderEntry> providers = new List<ProviderEntry>();

    private Action OnIntersitialClosedEx;
    private Action OnVideoClosedEx;
    private Action OnVideoFinishedEx;

    private Coroutine videoUnlocker = null;

    #endregion

    #region Public Methods

    public bool isWaitingForVideo { get { return waitingForVideo; } }

    public override void Initialize()
    {
        base.Initialize();
        // Repeat calls do nothing after the first successful setup.
        if(!initialized)
        {
            // Both lookups read providers[0], so the providers list must not be empty here.
            intersitialActiveProvider = GetHighestPriorityIntersitialProvider();
            videoActiveProvider = GetHighestPriorityVideoProvider();

            StartCoroutine(DelayedAdsCaching());
            InitializeWeightSpans();
            initialized = true;

            UpdateNextIntersitialTime(INTERSITIAL_LOCATION_GAMEOVER);
            UpdateNextIntersitialTime(INTERSITIAL_LOCATION_WELLDONE);

            // Set to the interval itself, not Time.time plus the interval, so with 900 the first
            // popup is due once Time.time reaches 900.
            nextRemoveAllAdsPopup = removeAllAdsPopupInterval;
        }
	}

    IEnumerator DelayedAdsCaching()
    {
        // The 3 second wait runs before any ad request; interstitials are requested one per frame
        // and only for providers with a non-zero weight on this platform, while the active video
        // provider is cached even with no-ads enabled.
        yield return new WaitForSeconds(3f);
        if (!GameManager.IsNoAdsEnabled())
        {
            foreach (var provider in providers)
            {
                if (provider.intersitialWeight != 0)
                {
                    provider.provider.CacheInterstitial();
                    yield return null;
                }
            }
        }
        videoActiveProvider.CacheVideo();
    }

    /// <summary>
    /// Counts down with unscaled time, so a timeScale of 0 does not hold it, then drops the stored
    /// video callbacks; ShowVideo restarts it on each successful show.
    /// </summary>
    IEnumerator DelayedVideoUnlocker(float time)
    {
        timeUntilVideoAvialable = time;
        while (timeUntilVideoAvialable > 0)
        {
            timeUntilVideoAvialable -= Time.unscaledDeltaTime;
            yield return null;
        }

        OnVideoFinishedEx = null;
        OnVideoClosedEx = null;
    }

    public float GetTimeUntilVideoAvialable()
    {
        return timeUntilVideoAvialable;
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// Lays the weights end to end: weights 2, 0 and 3 give spans [0,2), [2,2) and [2,5). Spans are
    /// built once, in Initialize.
    /// </summary>
    void InitializeWeightSpans()
    {
        var intersitialTotal = 0f;
        var videoTotal = 0f;

        for (int i = 0; i < providers.Count; i++)
        {
            var provider = providers[i];
            provider.intersitialWeightSpan = new WeightSpan(intersitialTotal, intersitialTotal + provider.intersitialWeight);
            intersitialTotal += provider.intersitialWeight;

            provider.videoWeightSpan = new WeightSpan(videoTotal, videoTotal + provider.videoWeight);
            videoTotal += provider.videoWeight;
        }
    }

    float GetTotalProvidersIntersitialWeight()
    {
        var result = 0f;

        foreach (var provider in providers)
        {
            result += provider.intersitialWeight;
        }

        return result;
    }

    float GetTotalVideoWeight()
    {
        var result = 0f;

        foreach (var provider in providers)
        {
            result += provider.videoWeight;
        }

        return result;
    }

    /// <summary>
    /// Strict comparison keeps the earliest entry on a tie; priorities come from the current
    /// platform's settings.
    /// </summary>
    AdsProvider GetHighestPriorityIntersitialProvider()
    {
        var result = providers[0];
        for (int i = 1; i < providers.Count; i++)
        {
            if (providers[i].intersitialPriority > result.intersitialPriority)
            {
                result = providers[i];
            }
        }

        return result.provider;
    }
    
    AdsProvider GetHighestPriorityVideoProvider()
    {
        var result = providers[0];
        for (int i = 1; i < providers.Count; i++)
        {
            if (providers[i].videoPriority > result.videoPriority)
            {
                result = providers[i];
            }
        }

        return result.provider;
    }

    AdsProvider FindProviderWithIntersitialWeight(float weight)
    {
        var result = providers.Find(x => x.intersitialWeightSpan.Contains(weight));
        if(result != null)
        {
            return result.provider;
        }

        return null;
    }

    AdsProvider FindProviderWithVideoWeight(float weight)
    {
        var result = providers.Find(x => x.videoWeightSpan.Contains(weight));
        if (result != null)
        {
            return result.provider;
        }

        return null;
    }

    /// <summary>
    /// Draws a float in [0, total]; Unity's float Random.Range can return the total itself, which
    /// no half-open span contains, and a total of 0 makes every span empty, so both cases fall back
    /// to the highest-priority provider. With spans [0,2), [2,2) and [2,5), a draw of 3.1 picks the
    /// third provider.
    /// </summary>
    AdsProvider GetRandomIntersitialProvider()
    {
        var randomValue = UnityEngine.Random.Range(0.0f, GetTotalProvidersIntersitialWeight());
        var result = FindProviderWithIntersitialWeight(randomValue);

        if (result != null)
        {
            return result;
        }

        return GetHighestPriorityIntersitialProvider();
    }
    
    AdsProvider GetRandomVideoProvider()
    {
        var randomValue = UnityEngine.Random.Range(0.0f, GetTotalVideoWeight());
        var result = FindProviderWithVideoWeight(randomValue);

        if (result != null)
        {
            return result;
        }

        return GetHighestPriorityVideoProvider();
    }

    /// <summary>
    /// Low-end devices never get an interstitial; an ID other than the two location constants is
    /// always due.
    /// </summary>
    bool IsNextIntersitialTime(string id)
    {
        if (GameManager.IsLowEndDevice())
            return false;

        if (id == INTERSITIAL_LOCATION_GAMEOVER)
            return Time.time >= nextIntersitialTimeGameOver;
        else if(id == INTERSITIAL_LOCATION_WELLDONE)
            return Time.time >= nextIntersitialTimeWellDone;

        return true;
    }

    bool IsNextPopupTime()
    {
        if (GameManager.IsLowEndDevice())
            return false;

        return Time.time >= nextRemoveAllAdsPopup;
    }

    void UpdateNextPopupTime()
    {
        nextRemoveAllAdsPopup = Time.time + removeAllAdsPopupInterval;
    }

    /// <summary>
    /// IDs other than the two location constants leave every due time unchanged.
    /// </summary>
    void UpdateNextIntersitialTime(string id)
    {
        if (id == INTERSITIAL_LOCATION_GAMEOVER)
            nextIntersitialTimeGameOver = Time.time + intersitialMinimumDelayGameOver;
        else if (id == INTERSITIAL_LOCATION_WELLDONE)
            nextIntersitialTimeWellDone = Time.time + intersitialMinimumDelayWellDone;
    }

	/// <summary>
	/// The finally block runs even when the caller's callback throws, so a new provider is still
	/// drawn and cached, and the fallback provider is cached as well.
	/// </summary>
	void OnIntersitialClosed()
	{
        try
        {
            print("AdsManager: OnIntersitialClosed");
            SoundManager.SetGlobalVolume(1f);

            if (OnIntersitialClosedEx != null)
            {
                OnIntersitialClosedEx();
            }
        }
        catch (Exception e)
        {
            Debug.LogError("AdsManager: Error => " + e);
        }
        finally
        {
            intersitialActiveProvider = GetRandomIntersitialProvider();
            print("AdsManager: Changing intersitial provider to " + intersitialActiveProvider.name);

            intersitialActiveProvider.CacheInterstitial();
            intersitialFallbackProvider.CacheInterstitial();
        }
	}

	void OnVideoClosed()
	{
        try
        {
            print("AdsManager: OnVideoClosed");
            SoundManager.SetGlobalVolume(1f);

            if (OnVideoClosedEx != null)
            {
                OnVideoClosedEx();
            }
        }
        catch (Exception e)
        {
            Debug.LogError("AdsManager: Error => " + e);
        }
        finally
        {
            videoActiveProvider = GetRandomVideoProvider();
            print("AdsManager: Changing video provider to " + videoActiveProvider.name);

            videoActiveProvider.CacheVideo();
            waitingForVideo = false;
        }
	}
	
	/// <summary>
	/// Runs the caller's callback before restoring the volume, unlike the close handler; when a
	/// provider reports both finish and close, the provider is drawn and cached twice and
	/// waitingForVideo is cleared by whichever arrives first.
	/// </summary>
	void OnVideoFinished()
	{
        try
        {
            print("AdsManager: OnVideoFinished Ex=" + OnVideoFinishedEx);
            if (OnVideoFinishedEx != null)
            {
                OnVideoFinishedEx();
            }
            SoundManager.SetGlobalVolume(1f);
        }
        catch (Exception e)
        {
            Debug.LogError("AdsManager: Error => " + e);
        }
        finally
        {
            videoActiveProvider = GetRandomVideoProvider();
            print("AdsManager: Changing video provider to " + videoActiveProvider.name);

            videoActiveProvider.CacheVideo();
            waitingForVideo = false;
        }
	}

	/// <summary>
	/// Returns true when an interstitial or the remove-all-ads popup was shown, and false when
	/// no-ads is on, the location is not due, the provider cannot show or an exception occurs.
	/// </summary>
	public bool ShowInterstitial(Action OnClosed, string locationID)
	{
        if (GameManager.IsNoAdsEnabled())
        {
            return false;
        }

        print("ShowInterstitial: at location=" + locationID);
        var isTimeForInterstitial = IsNextIntersitialTime(locationID);

        if (isTimeForInterstitial)
        {
            try
            {
                // When the popup interval has passed, the popup replaces this interstitial and
                // only the popup time advances, so the location stays due for its next call.
                var noTimeForProvider = IsNextPopupTime();

                if (noTimeForProvider)
                {
                    ShopManager.ShowPopup_RemoveAllAds();
                    UpdateNextPopupTime();

                    return true;
                }
                else
                {
                    print("AdsManager: ShowInterstitial [" + intersitialActiveProvider + "]");

                    OnIntersitialClosedEx = OnClosed;

                    // The location's next due time moves before the show attempt, so a failed show
                    // still waits out the full delay.
                    UpdateNextIntersitialTime(locationID);
                    var result = intersitialActiveProvider.ShowInterstitial(OnIntersitialClosed);

                    if (!result)
                    {
                        // A failed show restores full volume and returns false below.
                        SoundManager.SetGlobalVolume(1f);
                    }
                    else
                    {
                        return true;
                    }
                }
                
            }
            catch (Exception e)
            {
                Debug.LogError("AdsManager: Error => " + e);
            }
        }
        else
        {
            print("ShowInterstitial: is not time to show, next time is ");
        }

        return false;
	}
	
	/// <summary>
	/// skipWaiting lets a show go through while an earlier video is still marked as in progress;
	/// each call replaces both stored callbacks.
	/// </summary>
	public bool ShowVideo(Action OnFinishedWatching, Action OnClosed, bool skipWaiting = false)
	{
        if(!waitingForVideo || skipWaiting)
        {
            try
            {
                print("AdsManager: ShowVideo [" + videoActiveProvider + "]");
                OnVideoFinishedEx = OnFinishedWatching;
                OnVideoClosedEx = OnClosed;
                var result = videoActiveProvider.ShowVideo(OnVideoFinished, OnVideoClosed);
                if(!result)
                {
                    waitingForVideo = false;
                    SoundManager.SetGlobalVolume(1f);
                    return false;
                }
                else
                {
                    // Game audio is muted while the video plays; the close or finish handler sets
                    // it back to 1.
                    SoundManager.SetGlobalVolume(0f);

                    waitingForVideo = true;
                    // Only one unlock timer runs at a time: a new show restarts the countdown from
                    // timeBetweenVideoUses, 120 seconds by default.
                    if(videoUnlocker != null)
                    {
                        StopCoroutine(videoUnlocker);
                    }
                    videoUnlocker = StartCoroutine(DelayedVideoUnlocker(timeBetweenVideoUses));
                    return true;
                }
            }
            catch (Exception e)
            {
                Debug.LogError("AdsManager: Error => " + e);
            }

            return false;
        }
        else
        {
            print("AdsManager: too many WatchVideo tries.");
            return false;
        }
    }

    #endregion
}
