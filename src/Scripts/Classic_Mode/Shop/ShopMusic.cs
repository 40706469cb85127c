/*
 * Music tab of the shop. It builds one display table per GameManager music item, laid out in a
 * horizontal row that a TouchSwiper pages through. The active music item drives the name text, the
 * position indicator and the unlock button state, and it is changed by swiping, by the next and
 * previous buttons, or by GoToItem. Purchases go through ShopManager's buy popup, while selection
 * and unlocking are stored through GameManager. OnEnable builds the tables and starts the preview;
 * OnDisable stops it and unsubscribes from the swiper.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShopMusic : Shop {
	[Header("Widgets")]
	public Text currentItemNameText;
	public ShopCurrentItemIndicator currentIndicator;
	public GameObject buyAllButton;
	[Header("Tables")]
	public RectTransform tablesRoot;
	public ShopTable shopTablePrefab;
	[Header("Other")]
	public TouchSwiper swiper;

	private MusicItem activeMusicItem;
	/// <summary>
	/// Filled by SpawnTables in the same order as GameManager's musicItems, so a table's index
	/// matches its item's index.
	/// </summary>
	private List<ShopTable> tables = new List<ShopTable>();

	/// <summary>
	/// Used both as the spacing between tables and as the swiper's page width, so page i lines up
	/// with the table at x = i * spacing (page 2 sits at x 2000).
	/// </summary>
	public float shopsSpacing = 1000;

	public void SetCurrentItemName(string text) {
		currentItemNameText.text = text;
	}

	/// <summary>
	/// Walks the children from last to first and destroys each one, which removes the tables left
	/// from a previous enable.
	/// </summary>
	void ClearTransform(Transform trans) {
		for (int i = trans.childCount - 1; i >= 0; i--) {
			Destroy(trans.GetChild(i).gameObject);
		}
	}

	/// <summary>
	/// The item is matched by shopID rather than by reference, so a copied item still finds its
	/// index. With autoSelect, it becomes the only selected music item and its clip becomes current
	/// before the swiper moves.
	/// </summary>
	public void GoToItem(MusicItem item, bool autoSelect) {
		int index = GameManager.findSelf.musicItems.FindIndex(x => x.shopID == item.shopID);
		if (index != -1) {
			if (autoSelect) {
				GameManager.UnselectAllMusicItems();
				GameManager.SetItemSelected(item.shopID, true);
				SoundManager.SetCurrentMusicClip(item.clip);
			}
			swiper.GoToPage(index);
		}
	}

	/// <summary>
	/// The indicator is 1-based, so index 0 shows as 1. The button shows selected, unlocked, the
	/// free Facebook unlock (when the item name contains "facebook" in any case) or the diamond
	/// price.
	/// </summary>
	void SetActiveMusicItem(MusicItem item, bool playMusicPreview = true) {
		activeMusicItem = item;
		SetCurrentItemName(item.shopName);
		currentIndicator.SetCurrentItem(GameManager.findSelf.musicItems.IndexOf(item) + 1);
		if (GameManager.IsItemUnlocked(item.shopID)) {
			if (GameManager.IsItemSelected(item.shopID)) {
				unlockButton.SetStateSelected();
			} else {
				unlockButton.SetStateUnlocked();
			}
		} else {
			if (item.name.ToLower().Contains("facebook"))
				unlockButton.SetStateUnlockNowFacebook();
			else
				unlockButton.SetStateUnlockNow(item.shopDiamondsCost);
		}
		if (playMusicPreview) {
			SoundManager.PlayMusicPreview(item, false);
		}
	}

	/// <summary>
	/// Each table shows a clone flagged as showcase, while its lock state is read from the original
	/// item's shopID. Tables sit at y 360, spaced shopsSpacing apart.
	/// </summary>
	void SpawnTables() {
		tables.Clear();
		ClearTransform(tablesRoot);
		tablesRoot.anchoredPosition = Vector2.zero;
		var items = GameManager.findSelf.musicItems;
		for (int i = 0; i < items.Count; i++) {
			MusicItem item = items[i];
			ShopTable shopTable = Instantiate<ShopTable>(shopTablePrefab);
			tables.Add(shopTable);
			shopTable.rectTransform.SetParent(tablesRoot, false);
			shopTable.rectTransform.anchoredPosition = new Vector2(i * shopsSpacing, 360);
			MusicItem newItem = Instantiate<MusicItem>(item);
			newItem.showcase = true;
			shopTable.AttachItem(newItem);
			if (GameManager.IsItemUnlocked(item.shopID)) {
				shopTable.UnlockItem();
			} else {
				shopTable.LockItem();
			}
		}
	}

	/// <summary>
	/// Does nothing at the last item. If the active item is not in the list, IndexOf returns -1 and
	/// this moves to item 0.
	/// </summary>
	public void SelectNextTable() {
		int index = GameManager.findSelf.musicItems.IndexOf(activeMusicItem);
		if (index < GameManager.findSelf.musicItems.Count - 1) {
			++index;
			SetActiveMusicItem(GameManager.findSelf.musicItems[index]);
		}
	}

	public void SelectPrevTable() {
		int index = GameManager.findSelf.musicItems.IndexOf(activeMusicItem);
		if (index > 0) {
			--index;
			SetActiveMusicItem(GameManager.findSelf.musicItems[index]);
		}
	}

	/// <summary>
	/// Indexes outside the list are ignored.
	/// </summary>
	public void SelectTable(int index)
	{
		if (index < 0 || index >= GameManager.findSelf.musicItems.Count)
			return;
		SetActiveMusicItem(GameManager.findSelf.musicItems[index]);
	}

	/// <summary>
	/// Reacts only when the page differs from the active item, so the current item's preview is not
	/// restarted.
	/// </summary>
	void OnSwiperPageChanged(int page)
	{
		int index = GameManager.findSelf.musicItems.IndexOf(activeMusicItem);
		if (index != page)
		{
			SelectTable(page);
		}
	}

	/// <summary>
	/// A locked item opens the buy popup with select-on-buy. An unlocked item that is not yet
	/// selected becomes the only selected one. An item that is already selected is left unchanged.
	/// </summary>
	public void OnIntemClicked() {
		if (GameManager.IsItemUnlocked(activeMusicItem.shopID)) {
			if (!GameManager.IsItemSelected(activeMusicItem.shopID)) {
				GameManager.UnselectAllMusicItems();
				GameManager.SetItemSelected(activeMusicItem.shopID, true);
				unlockButton.SetStateSelected();
				SoundManager.SetCurrentMusicClip(activeMusicItem.clip);
			}
		} else {
			ShopManager.ShowPopup_BuyNewItem(activeMusicItem, this, true);
		}
	}

	/// <summary>
	/// On an already-selected item this acts as a continue button: it leaves the shop, and also
	/// presses Play when the main menu is loaded. Facebook items are unlocked and selected without
	/// cost before the profile URL opens.
	/// </summary>
	public void OnUnlockButtonPressed() {
		if (GameManager.IsItemUnlocked(activeMusicItem.shopID)) {
			if (GameManager.IsItemSelected(activeMusicItem.shopID)) {
				if (GameManager.IsMainMenuLoaded()) {
					ShopManager.findSelf.OnReturnButtonClicked();
					MenusManager.findSelf.OnPlayButtonClicked();
				} else {
					ShopManager.findSelf.OnReturnButtonClicked();
				}
			} else {
				GameManager.UnselectAllMusicItems();
				GameManager.SetItemSelected(activeMusicItem.shopID, true);
				unlockButton.SetStateSelected();
				SoundManager.SetCurrentMusicClip(activeMusicItem.clip);
			}
		} else {
			if (activeMusicItem.name.ToLower().Contains("facebook")) {
				GameManager.UnlockItem(activeMusicItem.shopID);
				GameManager.UnselectAllMusicItems();
				GameManager.SetItemSelected(activeMusicItem.shopID, true);
				unlockButton.SetStateSelected();
				UpdateTables();
				Application.OpenURL(GameManager.findSelf.facebookProfileURL);
			} else {
				ShopManager.ShowPopup_BuyNewItem(activeMusicItem, this, true);
			}
		}
	}

	/// <summary>
	/// Unlike UpdateTables, this always restarts the preview for the active item and expects it to
	/// be set.
	/// </summary>
	public override void RefreshItems() {
		foreach (ShopTable shopTable in tables) {
			if (GameManager.IsItemUnlocked(shopTable.item.shopID)) {
				shopTable.UnlockItem();
			} else {
				shopTable.LockItem();
			}
		}
		SetActiveMusicItem(activeMusicItem, true);
	}

	public void UpdateTables() {
		foreach (ShopTable shopTable in tables) {
			if (GameManager.IsItemUnlocked(shopTable.item.shopID)) {
				shopTable.UnlockItem();
			} else {
				shopTable.LockItem();
			}
		}
		// The null check lets ShopManager.Initialize call this before the first OnEnable has
		// chosen an item.
		if (activeMusicItem != null) {
			SetActiveMusicItem(activeMusicItem, false);
		}
	}

	/// <summary>
	/// Requires at least one music item, because it always starts on item 0. The handler is added
	/// here and removed in OnDisable, so repeated enables do not stack subscriptions.
	/// </summary>
	private void OnEnable() {
		print("ShopMusic: OnEnable");
		currentIndicator.SetMaxItems(GameManager.findSelf.musicItems.Count);
		SpawnTables();
		SetActiveMusicItem(GameManager.findSelf.musicItems[0]);
		SoundManager.PlayMusicPreview(activeMusicItem, true);


		swiper.pageWidth = shopsSpacing;
		swiper.pages = GameManager.findSelf.musicItems.Count;
		swiper.OnPageChanged += OnSwiperPageChanged;
	}

	private void OnDisable() {
		print("ShopMusic: OnDisable");
		SoundManager.StopMusicPreview();
		SoundManager.findSelf.StartRandomMusic();
		swiper.OnPageChanged -= OnSwiperPageChanged;
	}
}
