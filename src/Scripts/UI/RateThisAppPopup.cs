using UnityEngine;

public class RateThisAppPopup : ManagedWindow
{
	[Header("URLS")]
	public string androidUrl;
	public string iosUrl;

	public void OnRateButtonClicked()
	{
		Application.OpenURL(androidUrl);
		CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt(PrefsPath.appRated, 1);
	}
}
