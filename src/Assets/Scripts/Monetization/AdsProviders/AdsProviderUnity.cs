/*
 * Adapts Unity Ads for rewarded video only. OnEnable initializes with the App Store ID on iPhone
 * and the Play Store ID elsewhere, the interstitial methods do nothing, and ShowInterstitial
 * always returns false.
 */
using UnityEngine;
using System;
using UnityEngine.Advertisements;

public class AdsProviderUnity : AdsProvider {
	[Header("UnityAds")]
	public string appStoreGameID;
	public string playStoreGameID;
	void OnEnable(){
		Advertisement.Initialize (Application.platform == RuntimePlatform.IPhonePlayer ? appStoreGameID : playStoreGameID, false);
	}

	public override void CacheInterstitial ()
	{
		
	}

	public override void CacheVideo ()
	{
		
	}

	public override bool ShowInterstitial (Action OnClosed)
	{
		return false;
	}

	void AdvertisementShowCallback(ShowResult result){
		// Skipped or failed views only close; any other result grants the reward first and then
		// closes.
		if (result == ShowResult.Skipped || result == ShowResult.Failed) {
			CallOnVideoClosed ();
		} else {
			CallOnVideoEligible ();
			CallOnVideoClosed ();
		}
	}

	public override bool ShowVideo (Action OnFinishedWatching, Action OnClosed)
	{
		if (Advertisement.isInitialized && Advertisement.IsReady ("rewardedVideo")) {
			ShowOptions options = new ShowOptions();
			options.resultCallback = new Action<ShowResult> (AdvertisementShowCallback);
			RegisterVideoEligibleCallback (OnFinishedWatching);
			RegisterVideoClosedCallback (OnClosed);
			Advertisement.Show ("rewardedVideo", options);
			return true;
		} else {
			return false;
		}
	}
}
