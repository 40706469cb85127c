/*
 * Purchasable item whose locked and unlocked status overrides do nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class MapUnlock : PurchaseableItem
{
    public override void SetStatusLocked()
    {
    }

    public override void SetStatusUnlocked()
    {
    }
}
