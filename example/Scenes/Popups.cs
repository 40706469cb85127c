// Progress: the buttons of the unlock popups under ShopManager (scene 0) and the X-Mas maps panel's map buttons (scene 1).
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static partial class Host
{
    /// <summary>Scene 0: the buy and close buttons of the unlock popups (BuildShop makes the popups), the master-mode cost,
    /// the out-of-diamonds popup's free-diamonds button and close button (its diamond packs are the purchase side's).</summary>
    public static void BuildProgressPopups(ShopManager shop, GameManager game)
    {
        Btn("Buy", shop.unlockLevelPopup.transform, shop.unlockLevelPopup.OnBuyButtonClicked);
        Btn("Close", shop.unlockLevelPopup.transform, shop.unlockLevelPopup.Close);
        Btn("Buy", shop.notEnoughStarsPopup.transform, shop.notEnoughStarsPopup.OnBuyButtonClicked);
        Btn("Close", shop.notEnoughStarsPopup.transform, shop.notEnoughStarsPopup.Close);
        Btn("Buy", shop.skipLevelUnlockWorldPopup.transform, shop.skipLevelUnlockWorldPopup.OnBuyButtonClicked);
        Btn("Close", shop.skipLevelUnlockWorldPopup.transform, () => shop.skipLevelUnlockWorldPopup.gameObject.SetActive(false));
        Btn("Unlock", shop.unlockMasterMode.transform, shop.unlockMasterMode.OnUnlockButtonClicked);
        Btn("Close", shop.unlockMasterMode.transform, () => shop.unlockMasterMode.gameObject.SetActive(false));
        shop.unlockMasterMode.SetCost(game.masterModeDiamondsCost);
        var free = shop.outOfDiamondsPopup.freeDiamondsButton = Btn("FreeDiamonds", shop.outOfDiamondsPopup.transform, shop.outOfDiamondsPopup.OnFreeDiamondsClicked).AddComponent<GetFreeDiamondsButton>();
        free.icon = UI("Icon", free.transform);
        free.avialableInText = AddUI<Text>("AvailableIn", free.transform);
        Btn("Close", shop.outOfDiamondsPopup.transform, shop.outOfDiamondsPopup.Close);
    }

    /// <summary>Scene 1: the X-Mas maps panel's map-button prefab (a CollectionMapButton) and its return button.</summary>
    public static void BuildXMassPanel(XMassModeMapsPanel panel)
    {
        panel.mapButtonPrefab = EngineHost.BuildPrefab("XMassMapButton", r =>
        {
            r.AddComponent<RectTransform>();
            var b = r.AddComponent<CollectionMapButton>();
            b.button = r.AddComponent<Button>(); b.background = r.AddComponent<Image>();
            b.padlock = UI("Padlock", b.transform, typeof(Image)); b.starsRoot = UI("Stars", b.transform); b.mapNamePlate = UI("NamePlate", b.transform);
            b.mapNameText = AddUI<Text>("Name", b.mapNamePlate.transform);
            b.stars = Enumerable.Range(0, 3).Select(i => AddUI<Image>("Star" + i, b.starsRoot.transform)).ToArray();
            b.connections = new[] { "Top", "Right", "Bottom", "Left" }.Select(n => UI("Connection" + n, b.transform, typeof(Image))).ToArray();
            b.starActive = Art("xmas_star_active"); b.starInactive = Art("xmas_star_inactive"); b.backgroundLocked = Art("xmas_map_locked");
            b.backgroundsUnlocked = new[] { Art("xmas_map_0"), Art("xmas_map_1"), Art("xmas_map_2") };
        }).GetComponent<CollectionMapButton>();
        Btn("Return", panel.transform, panel.OnReturnButtonClicked);
    }
}
