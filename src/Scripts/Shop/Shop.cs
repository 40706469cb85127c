/*
 * Base for shop screens: UnlockItem records the unlock, then calls RefreshItems.
 */
using UnityEngine;

public abstract class Shop : MonoBehaviour 
{
	public UnlockButton unlockButton;

	public abstract void RefreshItems();

	public virtual void UnlockItem( string id ){
		GameManager.UnlockItem (id);
		RefreshItems ();
	}
}
