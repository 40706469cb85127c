/*
 * With a music item set, the like button unlocks it and opens the Facebook URL from GameManager;
 * without one it does nothing.
 */
using UnityEngine;

public class JoinOnFacebook : MonoBehaviour
{
	MusicItem itemToUnlock;

	public void OnLikeButtonClicked()
	{
		if (itemToUnlock != null) {
			GameManager.UnlockItem(itemToUnlock.shopID);

			Application.OpenURL(GameManager.findSelf.facebookProfileURL);
		}
	}

	public void SetTargetMusicItem(MusicItem item)
	{
		itemToUnlock = item;
	}
}
