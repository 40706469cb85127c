/*
 * Singleton controller for the shop screen: it switches among the cutters, music and image-effects
 * tabs, prices locked levels, and opens the shop's popups. Each static ShowPopup_ method activates
 * and configures one popup. Most of them first call CloseAllPopups to hide the registered popups.
 * The diamond, ad-removal, special-offer and unlock-all popups return early while Purchaser is not
 * initialized. OnEnable rebuilds the popup registry and resets to the cutters tab, and Initialize
 * points both canvases at the main camera and refreshes the tab tables. OnReturnButtonClicked
 * hides the shop, restores the main menu when a menus manager exists, and then runs the
 * OnReturnClicked callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class ShopManager : PersistentManager<ShopManager> {
	public Sprite buttonActive;
	public Sprite buttonInactive;
	public Image buttonCutters;
	public Image buttonMusic;
	public Image buttonImageEffects;
	public GameObject shopsRoot;
	public ShopCutters shopCutters;
	public ShopMusic shopMusic;
	public ShopImageEffects shopImageEffects;
	public Canvas shopCanvas;
	public Canvas popupsCanvas;
	[Header("Popups")]
	public OutOfDiamondsPopup outOfDiamondsPopup;
	public BuyItemPopup buyItemPopup;
	public NoAdsPopup noAdsPopup;
	public SpecialOfferPopup specialOfferPopup;
	public NotEnoughStarsPopup notEnoughStarsPopup;
	public UnlockLevelPopup unlockLevelPopup;
	public RestorePurchasesPopup restorePurchasesPopup;
	public SkipLevelUnlockWorld skipLevelUnlockWorldPopup;
	public RateThisAppPopup rateThisAppPopup;
	public JoinOnFacebook joinOnFacebookPopup;
	public UnlockMasterModePopup unlockMasterMode;
	public UnlockAllLevelsPopup unlockAllLevelsPopup;
	public UnlockAllCuttersPopup unlockAllCuttersPopup;
	public UnlockAllMusicPopup unlockAllMusicPopup;
	public RemoveAllAdsPopup removeAllAdsPopup;
	public EndlessRevivePopup endlessRevivePopup;
	public XMasGiftPopup xMasGiftPopup;
	public GameObject unlockedChicken;
	public GameObject unlockedMusic;

	[Header("Prices")]
	public int worldUnlockCost = 500;
	public int mapUnlockCost = 100;

	[Header("Special Offer")]
	public int specialOfferInterval = 6;
	public int specialOfferShowCount = 3;

	/// <summary>
	/// Filled in OnEnable. CloseAllPopups hides only the objects listed here, so the skip-level,
	/// Facebook, endless-revive and gift popups are left as they are when another popup opens.
	/// </summary>
	private List<GameObject> popups = new List<GameObject>();
	/// <summary>
	/// Invoked last in OnReturnButtonClicked, after the shop has been hidden and the menus
	/// restored.
	/// </summary>
	public Action OnReturnClicked;

	/// <summary>
	/// Counts how many of the four bundles (all cutters, all levels, all music, no ads) are
	/// unlocked, giving a value from 0 to 4.
	/// </summary>
	public static int SpecialOfferPartsUnlocked() {
		int result = 0;
		if (GameManager.IsItemUnlocked(PrefsPath.allCuttersKey)) {
			result += 1;
		}
		if (GameManager.IsItemUnlocked(PrefsPath.allLevelsKey)) {
			result += 1;
		}
		if (GameManager.IsItemUnlocked(PrefsPath.allMusicKey)) {
			result += 1;
		}
		if (GameManager.IsItemUnlocked(PrefsPath.noAdsKey)) {
			result += 1;
		}
		return result;
	}

	/// <summary>
	/// Levels prefixed "xms_" cost a flat 100. Other levels cost 100 plus 25 for each locked step
	/// beyond the first after the last unlocked level in their list. Levels missing from their list
	/// cost 100.
	/// </summary>
	public int GetCostForLevel(string levelName) {
		if (levelName.StartsWith("xms_")) {
			return 100;
		}
		if (levelName.StartsWith("sm_")) {
			List<JSONLevel> collectableMaps = LevelManager.findSelf.GetAllCollectableMaps();
			var level = collectableMaps.Find(x => x.name == levelName);
			if (level != null) {
				int indexThis = collectableMaps.IndexOf(level);

				// FindLastIndex gives -1 when nothing is unlocked, so the first map has distance 1
				// and costs 100.
				int indexPrevUnlocked = collectableMaps.FindLastIndex(x => GameManager.IsLevelUnlocked(x.name));

				// Example: if the last unlocked map is at index 1 and this map is at index 4, the
				// distance is 3, so the cost is 100 + 25 * 2 = 150. A distance of 1 or less,
				// including maps before the last unlocked one, costs 100.
				int index = indexThis - indexPrevUnlocked;
				if (index > 1)
					return 100 + 25 * (index - 1);
				return 100;
			}
			return 100;
		} else {
			List<string> classicMaps = LevelManager.findSelf.GetAllClassicMapsNames();
			if (classicMaps.Contains(levelName)) {
				int indexThis = classicMaps.IndexOf(levelName);
				// Applies the same distance rule as the collectable maps, but over classic map
				// names instead of JSONLevel objects.
				int indexPreUnlocked = classicMaps.FindLastIndex(GameManager.IsLevelUnlocked);
				int index = indexThis - indexPreUnlocked;

				if (index > 1)
					return 100 + 25 * (index - 1);
				return 100;
			}
			return 100;
		}
	}

	void InitializeSpecialOffer() {
	}

	public override void Initialize() {
		base.Initialize();

		InitializeSpecialOffer();

		// Both canvases take the main camera found at initialization time.
		shopCanvas.worldCamera = Camera.main;
		popupsCanvas.worldCamera = Camera.main;

		shopMusic.UpdateTables();
		shopCutters.UpdateTables();

		// A buy-all button stays visible only while its bundle is still locked.
		shopMusic.buyAllButton.SetActive(!GameManager.IsItemUnlocked(PrefsPath.allMusicKey));
		shopCutters.buyAllButton.SetActive(!GameManager.IsItemUnlocked(PrefsPath.allCuttersKey));
	}

	private void OnEnable() {
		// Clearing first stops repeated enables from registering the same popups twice.
		popups.Clear();
		popups.Add(buyItemPopup.gameObject);
		popups.Add(outOfDiamondsPopup.gameObject);
		popups.Add(noAdsPopup.gameObject);
		popups.Add(specialOfferPopup.gameObject);
		popups.Add(notEnoughStarsPopup.gameObject);
		popups.Add(unlockLevelPopup.gameObject);
		popups.Add(restorePurchasesPopup.gameObject);
		popups.Add(rateThisAppPopup.gameObject);
		popups.Add(unlockAllLevelsPopup.gameObject);
		popups.Add(unlockAllMusicPopup.gameObject);
		popups.Add(unlockAllCuttersPopup.gameObject);
		popups.Add(removeAllAdsPopup.gameObject);
		popups.Add(unlockedChicken);
		popups.Add(unlockedMusic);
		popups.Add(unlockMasterMode.gameObject);

		// Every time the manager is enabled, it lands on the cutters tab.
		OpenCuttersShop();
	}

	void SetMusicButtonActive() {
		buttonMusic.sprite = buttonActive;
		buttonCutters.sprite = buttonInactive;
		buttonImageEffects.sprite = buttonInactive;
	}

	void SetCuttersButtonActive() {
		buttonMusic.sprite = buttonInactive;
		buttonCutters.sprite = buttonActive;
		buttonImageEffects.sprite = buttonInactive;
	}

	void SetImageEffectsButtonActive() {
		buttonMusic.sprite = buttonInactive;
		buttonCutters.sprite = buttonInactive;
		buttonImageEffects.sprite = buttonActive;
	}

	/// <summary>
	/// Each Open*Shop method leaves exactly one tab active and gives its button the active sprite,
	/// with the other two buttons inactive.
	/// </summary>
	void OpenCuttersShop() {
		shopMusic.gameObject.SetActive(false);
		shopCutters.gameObject.SetActive(true);
		shopImageEffects.gameObject.SetActive(false);
		SetCuttersButtonActive();
	}

	/// <summary>
	/// Switches to the cutters tab first, then asks it to scroll to the item.
	/// </summary>
	public void OpenCuttersShopAt(Przecinak item, bool autoSelect) {
		OpenCuttersShop();
		shopCutters.GoToCutter(item, autoSelect);
	}

	public void OpenMusicShopAt(MusicItem item, bool autoSelect) {
		OpenMusicShop();
		shopMusic.GoToItem(item, autoSelect);
	}

	void OpenMusicShop() {
		shopMusic.gameObject.SetActive(true);
		shopCutters.gameObject.SetActive(false);
		shopImageEffects.gameObject.SetActive(false);
		SetMusicButtonActive();
	}

	void OpenImageEffectsShop() 
	{
		shopMusic.gameObject.SetActive(false);
		shopCutters.gameObject.SetActive(false);
		shopImageEffects.gameObject.SetActive(true);
		SetImageEffectsButtonActive();
	}

	public void Open() {
		gameObject.SetActive(true);
		shopsRoot.SetActive(true);
		OpenCuttersShop();
	}

	public void OpenDiamondsShop() {
		ShowPopup_OutOfDiamonds ();
	}

	public void OnBuyAllMusicButtonClicked() {
		ShowPopup_UnlockAllMusic();
	}

	public void OnBuyAllCuttersButtonClicked() {
		ShowPopup_UnlockAllCutters();
	}

	public void OnBuyAllLevelsButtonClicked() {
		ShowPopup_UnlockAllLevels();
	}

	public void OnCuttersButtonClicked() {
		OpenCuttersShop();
	}

	public void OnMusicButtonClicked() {
		OpenMusicShop();
	}

	public void OnImageEffectsButtonClicked() {
		OpenImageEffectsShop();
	}

	public void OnReturnButtonClicked() {
		// The shop root is hidden before the menus are restored, so the main menu is not shown
		// under an open shop.
		shopsRoot.SetActive(false);
		if (MenusManager.self != null) {
			MenusManager.findSelf.ShowStarsOverall();
			MenusManager.findSelf.ShowSettings();
			MenusManager.findSelf.ShowMainMenu();
		}
		// Deactivating the music shop runs its OnDisable, which stops the preview and restarts
		// random music.
		shopMusic.gameObject.SetActive(false);
		shopCutters.gameObject.SetActive(false);
		if (OnReturnClicked != null)
			OnReturnClicked();
	}

	/// <summary>
	/// The popup receives a copy of the item made by Instantiate, not the caller's object.
	/// </summary>
	public static void ShowPopup_BuyNewItem(PurchaseableItem item, Shop targetShop = null, bool select = false) {
		CloseAllPopups();
		self.buyItemPopup.gameObject.SetActive(true);
		self.buyItemPopup.targetShop = targetShop;
		self.buyItemPopup.selectOnBuy = select;
		self.buyItemPopup.AttachItem(Instantiate(item));
	}
	public static void ShowPopup_OutOfDiamonds() {
		if (!Purchaser.IsInitialized())
			return;
		CloseAllPopups();
		self.outOfDiamondsPopup.gameObject.SetActive(true);
	}
	public static void ShowPopup_NoAds() {
		if (!Purchaser.IsInitialized())
			return;
		CloseAllPopups();
		self.noAdsPopup.gameObject.SetActive(true);
	}
	/// <summary>
	/// Returns null when purchasing is not initialized, so callers must check the result before
	/// using it.
	/// </summary>
	public static GameObject ShowPopup_SpecialOffer() {
		if (!Purchaser.IsInitialized())
			return null;
		CloseAllPopups();
		self.specialOfferPopup.gameObject.SetActive(true);
		return self.specialOfferPopup.gameObject;
	}
	/// <summary>
	/// The star requirement shown comes from world.requiredStars, and the world is targeted by its
	/// id.
	/// </summary>
	public static void ShowPopup_NotEnoughStars(GameWorld world, int currentStars, bool autoLoad) {
		CloseAllPopups();
		self.notEnoughStarsPopup.gameObject.SetActive(true);
		self.notEnoughStarsPopup.autoLoad = autoLoad;
		self.notEnoughStarsPopup.SetStars (currentStars, world.requiredStars);
		self.notEnoughStarsPopup.SetTargetWorld(world.id);
		self.notEnoughStarsPopup.SetWorldName(world.name);
	}
	public static void ShowPopup_SkipLevelUnlockWorld(GameWorld world, bool autoLoad) {
		CloseAllPopups();
		self.skipLevelUnlockWorldPopup.gameObject.SetActive(true);
		self.skipLevelUnlockWorldPopup.autoLoad = autoLoad;
		self.skipLevelUnlockWorldPopup.SetTargetWorld(world.id);
		self.skipLevelUnlockWorldPopup.SetWorldName(world.name);
	}

	/// <summary>
	/// A caption only changes the displayed name; the popup always targets levelName.
	/// </summary>
	public static void ShowPopup_UnlockLevel(string levelName, bool autoLoad, string caption = null) {
		CloseAllPopups();
		self.unlockLevelPopup.gameObject.SetActive(true);
		self.unlockLevelPopup.autoLoad = autoLoad;
		self.unlockLevelPopup.SetLevelName(caption != null ? caption : levelName);
		self.unlockLevelPopup.SetTargetLevel(levelName);
	}
	public static void ShowPopup_RestorePurchasese(bool success) {
		CloseAllPopups();
		self.restorePurchasesPopup.gameObject.SetActive(true);
		if (success) {
			self.restorePurchasesPopup.SetTextSuccessful();
		} else {
			self.restorePurchasesPopup.SetTextFailed();
		}
	}
	/// <summary>
	/// Unlike the other popups, this one leaves other open popups in place, and it appears only
	/// while the stored appRated value is 0.
	/// </summary>
	public static void ShowPopup_RateThisApp() {
		if (ObscuredPrefs.GetInt(PrefsPath.appRated) == 0) {
			self.rateThisAppPopup.gameObject.SetActive(true);
		}
	}
	public static void ShowPopup_UnlockAllLevels() {
		if (!Purchaser.IsInitialized())
			return;
		CloseAllPopups();
		self.unlockAllLevelsPopup.gameObject.SetActive(true);
	}

	public static void ShowPopup_UnlockAllMusic() {
		if (!Purchaser.IsInitialized())
			return;
		CloseAllPopups();
		self.unlockAllMusicPopup.gameObject.SetActive(true);
	}

	public static void ShowPopup_UnlockAllCutters() {
		if (!Purchaser.IsInitialized())
			return;
		CloseAllPopups();
		self.unlockAllCuttersPopup.gameObject.SetActive(true);
	}

	public static GameObject ShowPopup_UnlockedChicken()
	{
		CloseAllPopups();
		self.unlockedChicken.SetActive(true);
		return self.unlockedChicken;
	}

	public static GameObject ShowPopup_UnlockedMusic()
	{
		CloseAllPopups();
		self.unlockedMusic.SetActive(true);
		return self.unlockedMusic;
	}

	public static GameObject ShowPopup_JoinOnFacebook(MusicItem item) {
		CloseAllPopups();
		self.joinOnFacebookPopup.gameObject.SetActive(true);
		self.joinOnFacebookPopup.SetTargetMusicItem(item);
		return self.joinOnFacebookPopup.gameObject;
	}

	public static void ShowPopup_RemoveAllAds() {
		if (!Purchaser.IsInitialized())
			return;
		CloseAllPopups();
		self.removeAllAdsPopup.gameObject.SetActive(true);
	}

	public static void ShowPopup_UnlockMasterMode() {
		CloseAllPopups();
		self.unlockMasterMode.gameObject.SetActive(true);
	}

	/// <summary>
	/// Static, so it can be called from anywhere; it deactivates only the registered popups that
	/// are currently active.
	/// </summary>
	public static void CloseAllPopups() {
		foreach (var popup in findSelf.popups) {
			if (popup.activeSelf) {
				popup.SetActive(false);
			}
		}
	}
}
