/*
 * Base class for shop items. Subclasses define the locked and unlocked looks and may override the
 * sorting order. Purchase pays shopDiamondsCost through GameManager. On success it records an
 * ITEM_PURCHASED analytics event, unlocks the item by shopID and returns true. If the payment
 * fails, it returns false and nothing is unlocked or recorded.
 */
using UnityEngine;
using UnityEngine.Analytics;
using System.Collections.Generic;

public abstract class PurchaseableItem : MonoBehaviour {

	public bool showcase = false;

	[Header("Shop Settings")]
	public string shopName = string.Empty;
	public int shopDiamondsCost = 100;
	public string shopID = "56E1FEAD3153CEE6086D08B034B8AB00A6CD6BBA38D8FAAA0EB6485473D83DE8";

	[Header("Anchoring")]
	public Vector2 shopAnchoredPosition = Vector2.zero;

	public Vector3 popupScale = Vector3.one;

	public abstract void SetStatusLocked();
	public abstract void SetStatusUnlocked();

	public RectTransform rectTransform{
		get{
			// The cast throws InvalidCastException if the object's transform is not a
			// RectTransform.
			return (RectTransform)transform;
		}
	}

	public virtual void SetSortingOrder(int order){
		return;
	}

	public virtual bool Purchase(){
		if (GameManager.RemoveDiamonds(shopDiamondsCost)){
			var analyticsEvent = "ITEM_PURCHASED";
			var analyticsData = new Dictionary<string, object>();
			analyticsData.Add("itemID", shopID);
			analyticsData.Add("itemName", shopName);
			// This is read after the diamonds are removed, so it records the balance after
			// payment.
			analyticsData.Add("diamondsAfterUnlock", GameManager.GetDiamondsCount());

			Analytics.CustomEvent(analyticsEvent, analyticsData);

			GameManager.UnlockItem(shopID);

			return true;
		}else{
			return false;
		}
	}
}
