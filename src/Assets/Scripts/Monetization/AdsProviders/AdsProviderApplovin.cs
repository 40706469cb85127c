/*
 * Adapts the AppLovin plugin to AdsProvider: the Cache methods clear a loaded flag and start a
 * load, and plugin event strings, routed to this GameObject by SetUnityAdListener, set the flags
 * again and trigger the base-class callbacks. A rewarded view pays out only when REWARDAPPROVED
 * arrives before HIDDENREWARDED, with no rejection or early close in between.
 */
using UnityEngine;
using System;

public class AdsProviderApplovin : AdsProvider{
	bool videoLoaded, intersitialLoaded;
	[Header("Applovin")]
	public string sdkKey = "YOUR_APPLOVIN_SDK_KEY";

	void OnEnable(){
		AppLovin.SetSdkKey(sdkKey);
        AppLovin.InitializeSdk();
        AppLovin.SetUnityAdListener(gameObject.name);
	}

    Action externalOnInterstitialClosedCalls, externalOnVideoEligibleForRewardCalls, externalOnVideoClosedCalls;
    bool currentVideoApproved = false;

    void onAppLovinEventReceived(string data)
    {
        print("Applovin: new event: " + data);
        // REWARDREJECTED is checked outside the else-if chain, so it clears approval even when the
        // same string also matches a later case.
        if (data.Contains("REWARDREJECTED"))
        {
            currentVideoApproved = false;
        }


        if (data.Contains ("LOADEDINTER")) {
			intersitialLoaded = true;
		} else if (data.Contains ("LOADEDREWARDED")) {
			videoLoaded = true;
		} else if (data.Contains ("HIDDENINTER")) {
			CallOnInterstitialClosed ();
		} else if (data.Contains ("REWARDAPPROVED")) {
            currentVideoApproved = true;
		} else if(data.Contains("USERCLOSEDEARLY"))
        {
            currentVideoApproved = false;
        }else if (data.Contains ("HIDDENREWARDED")){
            if (currentVideoApproved)
            {
                CallOnVideoEligible();
                currentVideoApproved = false;
            }
			CallOnVideoClosed ();
		}
	}

	public override void CacheInterstitial ()
	{
		print ("Applovin: Caching interstitial");
		intersitialLoaded = false;
		AppLovin.PreloadInterstitial ();
	}

	public override void CacheVideo ()
	{
		print ("Applovin: Caching video");
		videoLoaded = false;
		AppLovin.LoadRewardedInterstitial ();
	}

	public override bool ShowInterstitial (Action OnClosed)
	{
		// The plugin's own check and the LOADEDINTER flag must both be true before showing.
		if (AppLovin.HasPreloadedInterstitial() && intersitialLoaded) {
			print ("Applovin: Show Intersitial");
			RegisterOnInterstitialClosedCallback (OnClosed);
			AppLovin.ShowInterstitial ();
			return true;
		} else {
			print ("Applovin: Error! Intersitial not preloaded yet");
			return false;
		}
	}

	public override bool ShowVideo (Action OnFinishedWatching, Action OnClosed)
	{
		if (videoLoaded) {
            // Approval is reset here, so an event left over from an earlier video cannot reward
            // this one.
            currentVideoApproved = false;
			print ("Applovin: Showing video");
            RegisterVideoEligibleCallback(OnFinishedWatching);
			RegisterVideoClosedCallback (OnClosed);
			AppLovin.ShowRewardedInterstitial ();
			return true;
		} else {
			print ("Applovin: Video not ready yet!");
			return false;
		}
	}
}
