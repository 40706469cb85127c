/*
 * A hint-pack shop item. A purchase adds its hint count only when the diamond cost was
 * successfully removed, and returns whether that happened; lock and unlock do nothing.
 */
using UnityEngine;
public class HintItem : PurchaseableItem
{
	[Header("HintPack")]
	public int hintsCount;
	public override void SetStatusLocked()
	{
	}
	public override void SetStatusUnlocked()
	{
	}
	public override bool Purchase()
	{
		if (GameManager.RemoveDiamonds(shopDiamondsCost))
		{
			GameManager.AddHints(hintsCount);
			return true;
		}
		return false;
	}
}
