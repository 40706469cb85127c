using UnityEngine;
using UnityEngine.UI;

public class RemoveAllAdsPopup : ManagedWindow
{
	public Text priceText;

	/// <summary>
	/// Sets the price text.
	/// </summary>
	/// <param name="localizedPriceString">Localized price string.</param>
	public void SetPriceText(string localizedPriceString)
	{
		// Works even when no price text is assigned.
		if (priceText) {
			priceText.text = localizedPriceString;
		}
	}

	/// <summary>
	/// On buy button clicked.
	/// </summary>
	public void OnBuyButtonClicked()
	{
		Purchaser.BuyItem_NoAds();
	}

	/// <summary>
	/// On close button clicked.
	/// </summary>
	public void OnCloseButtonClicked()
	{
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Raises the disable event.
	/// </summary>
	protected override void OnDisable()
	{
		base.OnDisable();

		// Closing this popup by any path shows an interstitial if an AdsManager exists.
		if (AdsManager.findSelf) {
			AdsManager.findSelf.ShowInterstitial(null, null);
		}
	}
}
