// The shop and services of scene 0 filled into the objects scene 0's builder makes (the shop pages, the in-app
// purchase, rate, Facebook and gift popups' buttons and marks), the menu's social and settings buttons (scene 1) and the
// well-done screen's polaroid (scene 2).
using UnityEngine;
using UnityEngine.UI;

public static partial class Host
{
    /// <summary>Fills the shop and the service popups of the managers under scene 0's GameSystems.</summary>
    static void BuildShopAndServices(GameSystems gs)
    {
        var sm = gs.GetComponentInChildren<ShopManager>(true);
        BuildShopPages(sm);
        BuildPurchasePopups(sm, gs.GetComponentInChildren<GiftsManager>(true));
    }

    static void TapButtons(Component popup, params (string name, UnityEngine.Events.UnityAction click)[] buttons)
    {
        foreach (var b in buttons) Tap(UI(b.name, popup.transform), b.click);
    }

    // The buy and close buttons of the in-app purchase popups and the out-of-diamonds popup's diamond packs (their price
    // texts come from the store), the restore popup's two answers, the rate-app and join-on-Facebook buttons, and the
    // play-time gift popups.
    static void BuildPurchasePopups(ShopManager sm, GiftsManager gifts)
    {
        var ood = sm.outOfDiamondsPopup;
        TapButtons(ood, ("Buy0300", ood.BuyDiamonds0300), ("Buy1000", ood.BuyDiamonds1000), ("Buy3000", ood.BuyDiamonds3000));
        TapButtons(sm.noAdsPopup, ("Buy", sm.noAdsPopup.BuyNoAds), ("Close", sm.noAdsPopup.Close));
        TapButtons(sm.removeAllAdsPopup, ("Buy", sm.removeAllAdsPopup.OnBuyButtonClicked), ("Close", sm.removeAllAdsPopup.OnCloseButtonClicked));
        TapButtons(sm.specialOfferPopup, ("Buy", sm.specialOfferPopup.BuySpecialOffer), ("Close", sm.specialOfferPopup.Close));
        sm.specialOfferPopup.crossout = UI("Crossout", sm.specialOfferPopup.transform);
        TapButtons(sm.unlockAllLevelsPopup, ("Buy", sm.unlockAllLevelsPopup.OnBuyButtonClicked), ("Close", sm.unlockAllLevelsPopup.Close));
        TapButtons(sm.unlockAllCuttersPopup, ("Buy", sm.unlockAllCuttersPopup.OnBuyButtonClicked), ("Close", sm.unlockAllCuttersPopup.Close));
        TapButtons(sm.unlockAllMusicPopup, ("Buy", sm.unlockAllMusicPopup.OnBuyButtonClicked), ("Close", sm.unlockAllMusicPopup.Close));
        var restore = sm.restorePurchasesPopup;
        (restore.textSuccessful, restore.textFailed) = (UI("Successful", restore.transform), UI("Failed", restore.transform));
        TapButtons(restore, ("Close", restore.Close));
        var rate = sm.rateThisAppPopup;
        (rate.androidUrl, rate.iosUrl) = ("market://details?id=com.example.findthebalance", "itms-apps://itunes.apple.com/app/id000000000");
        TapButtons(rate, ("Rate", rate.OnRateButtonClicked), ("Close", rate.Close));
        var fb = sm.joinOnFacebookPopup;
        TapButtons(fb, ("Like", fb.OnLikeButtonClicked), ("Close", () => fb.gameObject.SetActive(false)));
        GameObject chicken = sm.unlockedChicken, music = sm.unlockedMusic;
        TapButtons(chicken.transform, ("Show", () => { chicken.SetActive(false); gifts.OpenShopWithChicken(); }), ("Close", () => chicken.SetActive(false)));
        TapButtons(music.transform, ("Show", () => { music.SetActive(false); gifts.OpenShopWithMusic(); }), ("Close", () => music.SetActive(false)));
    }

    /// <summary>The main menu's achievements and leaderboards buttons, and the settings panel's buttons (music, sound and
    /// screenshot toggles, restore purchases, reset progress, load from cloud, close).</summary>
    static void BuildMenuServices(MenusManager mm, SettingsPanel s)
    {
        Tap(UI("AchievementsButton", mm.mainMenu), mm.OnAchievementsButtonClicked);
        var leaderboards = UI("LeaderboardsButton", mm.mainMenu, typeof(LeaderboardsButton)).GetComponent<LeaderboardsButton>();
        Tap(leaderboards.gameObject, leaderboards.ShowLeaderboards);
        TapButtons(s, ("Music", s.ToggleMusic), ("Sfx", s.ToggleSFX), ("Screenshot", s.ToggleScreenshot), ("RestorePurchases", s.RestorePurchases),
            ("ResetProgress", s.OnResetProgressButtonClicked), ("LoadFromCloud", s.OnLoadFromCloudButtonClicked), ("Close", s.Close));
    }

    /// <summary>The polaroid's tap (share) and its watermarks: the game's logo bottom left, the store badge top right.</summary>
    static void BuildPolaroid(Polaroid p)
    {
        Tap(p.gameObject, p.OnClicked);
        Texture2D Mark(string name, Color c) { var t = new Texture2D(8, 4) { name = name }; t.SetPixels(System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Repeat(c, 32))); t.Apply(); return t; }
        p.watermarks = new[] {
            new WatermarkEntry { texture = Mark("watermark_logo", Color.white), position = WatermarkLocation.BottomLeft, offset = new Vector2(2, 2) },
            new WatermarkEntry { texture = Mark("watermark_store", new Color(1, 1, 1, 0.5f)), position = WatermarkLocation.TopRight, offset = new Vector2(2, 2) } };
    }
}
