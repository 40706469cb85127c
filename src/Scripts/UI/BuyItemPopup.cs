/*
 * Confirmation window for buying one shop item with diamonds. AttachItem moves the item into
 * itemAnchor as a showcase and fills the labels, and OnBuyItemClicked charges for it and unlocks
 * it in targetShop. Opening the window hides sharedWidgets and closing it restores them.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuyItemPopup : ManagedWindow
{
	const int NUM_OF_BUY_SOUNDS = 4;
	const int ITEM_SORTING_ORDER = 2002;

	public Text costText;
	public Text itemNameText;
	public GameObject sharedWidgets;
	public GameObject outOfDiamondsPopup;
	public RectTransform itemAnchor;
	public bool selectOnBuy;

	PurchaseableItem activeItem;
	public Shop targetShop;

	void ClearItems()
	{
		for (int i = itemAnchor.childCount - 1; i >= 0; i--) {
			Destroy(itemAnchor.GetChild(i).gameObject);
		}
	}

	protected override void OnEnable()
	{
		base.OnEnable();

		sharedWidgets.SetActive(false);

		SoundManager.PlayRandomSoundVariation("15_buying_item", 1, NUM_OF_BUY_SOUNDS);
	}

	protected override void OnDisable()
	{
		base.OnDisable();

		sharedWidgets.SetActive(true);
	}

	void SetCostText(string text)
	{
		costText.text = text;
	}

	void SetItemNameText(string text)
	{
		itemNameText.text = text;
	}

	public void OnBuyItemClicked()
	{
		if (activeItem) {
			// When Purchase returns false, the out-of-diamonds popup opens and this one stays
			// open. On success this popup closes even if targetShop is not set.
			if (activeItem.Purchase()) {
				if (targetShop) {
					targetShop.UnlockItem(activeItem.shopID);

					if (selectOnBuy) {
						// The equality check is needed because IsSubclassOf is false for the type
						// itself. Selecting an item of either kind first deselects all others of
						// that kind.
						if (activeItem.GetType() == typeof(MusicItem) || activeItem.GetType().IsSubclassOf(typeof(MusicItem))) {
							GameManager.UnselectAllMusicItems();
						}

						if (activeItem.GetType() == typeof(Przecinak) || activeItem.GetType().IsSubclassOf(typeof(Przecinak))) {
							GameManager.UnselectAllCutters();
						}

						targetShop.unlockButton.SetStateSelected();
						GameManager.SetItemSelected(activeItem.shopID, true);
					}
				}
				gameObject.SetActive(false);
			} else {
				ShopManager.ShowPopup_OutOfDiamonds();
			}
		}
	}

	public void AttachItem(PurchaseableItem item)
	{
		ClearItems();
		item.showcase = true;
		// Passing false keeps the item's local values, so the scale and anchored position set next
		// are relative to itemAnchor.
		item.rectTransform.SetParent(itemAnchor, false);
		item.rectTransform.localScale = item.popupScale;

		item.rectTransform.anchoredPosition = item.shopAnchoredPosition;

		item.SetSortingOrder(ITEM_SORTING_ORDER);

		activeItem = item;

		SetCostText(item.shopDiamondsCost + "");
		SetItemNameText(item.shopName);
	}
}
