/*
 * Shows a given price and starts the unlock-all-levels purchase when the buy button is clicked.
 */
using UnityEngine;
using UnityEngine.UI;

public class UnlockAllLevelsPopup : ManagedWindow
{
	public Text priceText;

	public void SetPriceText(string localizedPriceString)
	{
		priceText.text = localizedPriceString;
	}

	public void OnBuyButtonClicked()
	{
		Purchaser.BuyItem_AllLevels();
	}
}
