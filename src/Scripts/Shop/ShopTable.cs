/*
 * Holds one PurchaseableItem, placing it under its own RectTransform at the item's shop position,
 * and forwards lock and unlock calls to it.
 */
using UnityEngine;

public class ShopTable : MonoBehaviour 
{
	public PurchaseableItem item;

	public RectTransform rectTransform {
		get {
			return (RectTransform)transform;
		}
	}

	public void AttachItem( PurchaseableItem item )
	{
		this.item = item;

		item.rectTransform.SetParent( rectTransform, false );
		item.rectTransform.anchoredPosition = item.shopAnchoredPosition;
	}

	public void UnlockItem()
	{
		item.SetStatusUnlocked ();
	}

	public void LockItem()
	{
		item.SetStatusLocked ();
	}
}
