using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The three price fields are named after the diamond packs. Prices are supplied by the caller.
/// </summary>
public class OutOfDiamondsPopup : ManagedWindow
{
	public Text cost0300;
	public Text cost1000;
	public Text cost3000;
	public GetFreeDiamondsButton freeDiamondsButton;

	/// <summary>
	/// Awake this instance.
	/// </summary>
	private void Awake()
	{
		print("OutOfDiamondsPopup Awake");
	}

	/// <summary>
	/// Buys the diamonds_0300.
	/// </summary>
	public void BuyDiamonds0300()
	{
		Purchaser.BuyItem_Diamonds0300();
	}

	/// <summary>
	/// Buys the diamonds_1000.
	/// </summary>
	public void BuyDiamonds1000()
	{
		Purchaser.BuyItem_Diamonds1000();
	}

	/// <summary>
	/// Buys the diamonds_3000.
	/// </summary>
	public void BuyDiamonds3000()
	{
		Purchaser.BuyItem_Diamonds3000();
	}

	/// <summary>
	/// On the free diamonds video watched.
	/// </summary>
	void OnFinishedWatchingVideo()
	{
		// The video reward is fixed at 100 diamonds.
		GameManager.AddDiamonds(100, true);
		print("adding 100 diamonds");
	}

	/// <summary>
	/// On the free diamonds button clicked.
	/// </summary>
	public void OnFreeDiamondsClicked()
	{
		// Popups close only when ShowVideo reports it started. The reward arrives through the
		// callback.
		if (AdsManager.findSelf.ShowVideo(OnFinishedWatchingVideo, null)) {
			ShopManager.CloseAllPopups();
		}
	}

	/// <summary>
	/// Sets the price_0300.
	/// </summary>
	/// <param name="priceString">Price string.</param>
	public void SetPrice_0300(string priceString)
	{
		cost0300.text = priceString;
	}

	/// <summary>
	/// Sets the price_1000.
	/// </summary>
	/// <param name="priceString">Price string.</param>
	public void SetPrice_1000(string priceString)
	{
		cost1000.text = priceString;
	}

	/// <summary>
	/// Sets the price_3000.
	/// </summary>
	/// <param name="priceString">Price string.</param>
	public void SetPrice_3000(string priceString)
	{
		cost3000.text = priceString;
	}

	/// <summary>
	/// Raises the enable event.
	/// </summary>
	protected override void OnEnable()
	{
		print("OutOfDiamondsPopup OnEnable");
		base.OnEnable();

		// The free-diamonds button is hidden on low-end devices.
		freeDiamondsButton.gameObject.SetActive(!GameManager.IsLowEndDevice());
	}
}
