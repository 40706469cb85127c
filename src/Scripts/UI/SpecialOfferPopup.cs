/*
 * Labels and buy button for the special offer. The full price and its crossout are always shown or
 * hidden together.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpecialOfferPopup : ManagedWindow
{
	public Text priceOffer;
	public Text priceOverall;
	public Text offText;
	public GameObject crossout;

	public void BuySpecialOffer()
	{
		Purchaser.BuyItem_SpecialOffer();
	}

	public void SetPrice_Offer(string priceString)
	{
		priceOffer.text = priceString;
	}

	public void SetPrice_Overall(string priceString)
	{
		priceOverall.text = priceString;
	}

	public void SetOffPct(decimal pct)
	{
		// Takes a fraction and rounds it to a whole percent: 0.347 becomes "35%" above "OFF".
		offText.text = (pct * 100).ToString("0") + "%\nOFF";
	}

	public void ShowOffPrices()
	{
		priceOverall.gameObject.SetActive(true);
		crossout.SetActive(true);
	}

	public void HideOffPrices()
	{
		priceOverall.gameObject.SetActive(false);
		crossout.SetActive(false);
	}
}
