/*
 * Shows a given price and starts the unlock-all-music purchase when the buy button is clicked.
 */
using UnityEngine;

public class UnlockAllMusicPopup : ManagedWindow
{
	public UnityEngine.UI.Text priceText;

	public void SetPriceText(string localizedPriceString)
	{
		priceText.text = localizedPriceString;
	}

	public void OnBuyButtonClicked()
	{
		Purchaser.BuyItem_AllMusic();
	}
}
