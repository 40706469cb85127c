/*
 * Adapts the Chartboost SDK to AdsProvider. OnEnable subscribes to the SDK's static cache,
 * failure, completion and dismiss events and resolves the two location names, and OnDisable
 * removes the same handlers, so the two lists must stay in step. Dismiss and completion events are
 * passed on to the base-class CallOn methods, while cache and load-failure events are only logged.
 * The Show methods register the caller's callbacks and return true only when the SDK reports a
 * cached ad for the location.
 */
using UnityEngine;
using System;
using ChartboostSDK;

public class AdsProviderChartboost : AdsProvider {
	[Header("Chartboost")]
	public string interstitialLocationName = "HomeScreen";
	public string videoLocationName = "HomeScreen";

	/// <summary>
	/// Resolved from the name fields in OnEnable, so a name changed at run time takes effect only
	/// at the next OnEnable.
	/// </summary>
	CBLocation interstitialLocation, videoLocation;

	void OnEnable(){
		Chartboost.didCacheInterstitial += OnInterstitialCached;
		Chartboost.didDismissInterstitial += OnInterstitialDismissed;

		Chartboost.didFailToLoadInterstitial += FailedToLoadInterstitial;

		Chartboost.didCacheRewardedVideo += OnVideoCached;
        Chartboost.didFailToLoadRewardedVideo += OnFailedLoadVideo;
		Chartboost.didCompleteRewardedVideo += OnVideoEligibleForReward;
		Chartboost.didDismissRewardedVideo += OnVideoClosed;

		interstitialLocation = CBLocation.locationFromName (interstitialLocationName);
		videoLocation = CBLocation.locationFromName (videoLocationName);

		//Initialization is done from the editor
	}

    void OnFailedLoadVideo(CBLocation location, CBImpressionError error)
    {
        print("Chartboost: failed to load rewarded video at location "+location + "Error:\n"+ error.ToString());
    }

	void OnDisable(){
		Chartboost.didCacheInterstitial -= OnInterstitialCached;
		Chartboost.didDismissInterstitial -= OnInterstitialDismissed;

		Chartboost.didFailToLoadInterstitial -= FailedToLoadInterstitial;

		Chartboost.didCacheRewardedVideo -= OnVideoCached;
        Chartboost.didFailToLoadRewardedVideo -= OnFailedLoadVideo;
		Chartboost.didCompleteRewardedVideo -= OnVideoEligibleForReward;
		Chartboost.didDismissRewardedVideo -= OnVideoClosed;
	}


	void FailedToLoadInterstitial(CBLocation location, CBImpressionError error){
		Debug.LogError ("Failed to load Interstitial at " + location + ".\nError: " + error);
	}

	void OnInterstitialCached(CBLocation location){
		print ("Cached new interstitial at location: " + location);
	}

	void OnVideoCached(CBLocation location){
		print ("Cached new video at location: " + location);
	}

	void OnInterstitialDismissed(CBLocation location){
		CallOnInterstitialClosed ();
	}

	/// <summary>
	/// Any completion calls CallOnVideoEligible, whatever the counter value.
	/// </summary>
	void OnVideoEligibleForReward(CBLocation location, int counter){
		CallOnVideoEligible ();
	}

	void OnVideoClosed(CBLocation location){
		CallOnVideoClosed ();
	}

    //Call once, or when Interstitial is shown
    public override void CacheInterstitial ()
	{
		Chartboost.cacheInterstitial (interstitialLocation);
		// Auto-caching is turned off after the request, so another interstitial loads only when
		// CacheInterstitial runs again.
		Chartboost.setAutoCacheAds (false);
	}

	//Call whenever you want to show interstitial (first time show it in chartboost dashboard
	public override bool ShowInterstitial(Action OnClosed)
	{
		if (Chartboost.hasInterstitial (interstitialLocation)) {
			RegisterOnInterstitialClosedCallback (OnClosed);
			Chartboost.showInterstitial (interstitialLocation);
			return true;
		} else {
			print ("Cant show Interstitial, not cached yet!");
			return false;
		}
	}

	//Call once
    //Call after showing
	public override void CacheVideo ()
	{
		Chartboost.cacheRewardedVideo (videoLocation);
	}

	public override bool ShowVideo(Action OnFinishedWatching, Action OnClosed)
	{
		if (Chartboost.hasRewardedVideo (videoLocation)) {
            RegisterVideoEligibleCallback(OnFinishedWatching);
            RegisterVideoClosedCallback(OnClosed);
            Chartboost.showRewardedVideo (videoLocation);
			return true;
		} else {
			// A missing video starts a new cache request, so a later call may succeed.
			CacheVideo ();
			print ("Video is not ready yet");
			return false;
		}
	}
}
