/*
 * Shop whose item refresh and unlock calls both do nothing.
 */
using UnityEngine;

public class ShopImageEffects : Shop
{
	public override void RefreshItems(){}
	public override void UnlockItem( string id ){}
}
