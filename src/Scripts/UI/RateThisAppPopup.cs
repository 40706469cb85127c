/*
 * Opens the store page for the current platform, the iOS one on iPhone players and the Android one
 * otherwise, and saves appRated as 1.
 */
using UnityEngine;

public class RateThisAppPopup : ManagedWindow
{
	[Header("URLS")]
	public string androidUrl;
	public string iosUrl;

	public void OnRateButtonClicked()
	{
		Application.OpenURL(Application.platform == RuntimePlatform.IPhonePlayer ? iosUrl : androidUrl);
		CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt(PrefsPath.appRated, 1);
	}
}
