/*
 * Window whose price label is set from outside and whose buy button starts the all-cutters
 * purchase.
 */
using UnityEngine;
using UnityEngine.UI;

public class UnlockAllCuttersPopup : ManagedWindow
{
	public Text priceText;

	public void SetPriceText(string localizedPriceString)
	{
		priceText.text = localizedPriceString;
	}

	public void OnBuyButtonClicked()
	{
		Purchaser.BuyItem_AllCutters();
	}
}
