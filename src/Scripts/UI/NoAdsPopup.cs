/*
 * Window that shows a price set from outside; its buy button starts the no-ads purchase.
 */
using UnityEngine;
using UnityEngine.UI;

public class NoAdsPopup : ManagedWindow
{
	public Text priceText;

	public void BuyNoAds()
	{
		Purchaser.BuyItem_NoAds();
	}

	public void SetPrice(string priceString)
	{
		priceText.text = priceString;
	}
}
