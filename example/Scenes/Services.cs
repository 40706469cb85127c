// The services of scene 0 (shop, in-app purchase popups, ad providers, gifts) and their pieces in scenes 1 and 2:
// the settings panel and the well-done screen's polaroid.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static partial class Host
{
    /// <summary>Fills the managers under scene 0's GameSystems: the shop and its popups, the ad providers, the gifts.</summary>
    static void BuildShopAndServices(GameObject gameSystems)
    {
        var sm = gameSystems.GetComponentInChildren<ShopManager>(true);
        var gm = gameSystems.GetComponentInChildren<GameManager>(true);
        var gifts = gameSystems.GetComponentInChildren<GiftsManager>(true);
        BuildShop(sm);
        BuildPurchasePopups(sm, gifts);
        BuildAdsProviders(gameSystems.GetComponentInChildren<AdsManager>(true));
        gifts.chicken = gm.przecinaki.Find(x => x.name == "Cutter_Chicken");
        gifts.music = gm.musicItems.Find(x => x.name == "Music_Gift");
        gifts.facebookMusic = gm.musicItems.Find(x => x.name == "Music_Facebook");
    }

    static T ServicePopup<T>(ShopManager sm, params (string name, UnityAction<T> click)[] buttons) where T : Component
    {
        T popup = AddUI<T>(typeof(T).Name, sm.popupsCanvas.transform);
        foreach (var b in buttons) ShopButton(b.name, popup.transform, () => b.click(popup));
        popup.gameObject.SetActive(false);
        return popup;
    }

    static Text ServiceText(string name, Component parent) => AddUI<Text>(name, parent.transform);

    // Under ShopManager's popups canvas: the in-app purchase popups, the rate-app and join-on-Facebook popups and the play-time gift popups.
    static void BuildPurchasePopups(ShopManager sm, GiftsManager gifts)
    {
        var noAds = sm.noAdsPopup = ServicePopup<NoAdsPopup>(sm, ("Buy", p => p.BuyNoAds()), ("Close", p => p.Close()));
        noAds.priceText = ServiceText("Price", noAds);
        var removeAds = sm.removeAllAdsPopup = ServicePopup<RemoveAllAdsPopup>(sm, ("Buy", p => p.OnBuyButtonClicked()), ("Close", p => p.OnCloseButtonClicked()));
        removeAds.priceText = ServiceText("Price", removeAds);
        var offer = sm.specialOfferPopup = ServicePopup<SpecialOfferPopup>(sm, ("Buy", p => p.BuySpecialOffer()), ("Close", p => p.Close()));
        (offer.priceOffer, offer.priceOverall, offer.offText) = (ServiceText("PriceOffer", offer), ServiceText("PriceOverall", offer), ServiceText("Off", offer));
        offer.crossout = UI("Crossout", offer.transform);
        var levels = sm.unlockAllLevelsPopup = ServicePopup<UnlockAllLevelsPopup>(sm, ("Buy", p => p.OnBuyButtonClicked()), ("Close", p => p.Close()));
        levels.priceText = ServiceText("Price", levels);
        var cutters = sm.unlockAllCuttersPopup = ServicePopup<UnlockAllCuttersPopup>(sm, ("Buy", p => p.OnBuyButtonClicked()), ("Close", p => p.Close()));
        cutters.priceText = ServiceText("Price", cutters);
        var music = sm.unlockAllMusicPopup = ServicePopup<UnlockAllMusicPopup>(sm, ("Buy", p => p.OnBuyButtonClicked()), ("Close", p => p.Close()));
        music.priceText = ServiceText("Price", music);
        var restore = sm.restorePurchasesPopup = ServicePopup<RestorePurchasesPopup>(sm, ("Close", p => p.Close()));
        restore.textSuccessful = UI("Successful", restore.transform);
        restore.textFailed = UI("Failed", restore.transform);
        var rate = sm.rateThisAppPopup = ServicePopup<RateThisAppPopup>(sm, ("Rate", p => p.OnRateButtonClicked()), ("Close", p => p.Close()));
        rate.androidUrl = "market://details?id=com.example.findthebalance";
        rate.iosUrl = "itms-apps://itunes.apple.com/app/id000000000";
        sm.joinOnFacebookPopup = ServicePopup<JoinOnFacebook>(sm, ("Like", p => p.OnLikeButtonClicked()), ("Close", p => p.gameObject.SetActive(false)));
        sm.unlockedChicken = ServicePopup<RectTransform>(sm, ("Show", p => { p.gameObject.SetActive(false); gifts.OpenShopWithChicken(); }), ("Close", p => p.gameObject.SetActive(false))).gameObject;
        sm.unlockedMusic = ServicePopup<RectTransform>(sm, ("Show", p => { p.gameObject.SetActive(false); gifts.OpenShopWithMusic(); }), ("Close", p => p.gameObject.SetActive(false))).gameObject;
    }

    // AdsManager's providers, one child each: weights pick the next provider after each ad, the highest priority goes first.
    // Unity Ads here serves videos only (its ShowInterstitial always refuses).
    static void BuildAdsProviders(AdsManager am)
    {
        AdsProvider Entry<T>(string name, float interstitialWeight, float videoWeight, int interstitialPriority, int videoPriority) where T : AdsProvider
        {
            var p = Add<T>(typeof(T).Name, am.transform);
            var cfg = new AdsManager.ProviderEntryPlatformConfiguration { intersitialWeight = interstitialWeight, videoWeight = videoWeight, intersitialPriority = interstitialPriority, videoPriority = videoPriority };
            am.providers.Add(new AdsManager.ProviderEntry { name = name, provider = p, android = cfg, iOS = cfg });
            return p;
        }
        var admob = (AdsProviderAdMob)Entry<AdsProviderAdMob>("AdMob", 50, 40, 3, 3);
        admob.interstitialAdID = "ca-app-pub-0000000000000000/0000000001";
        admob.rewardedAdID = "ca-app-pub-0000000000000000/0000000002";
        Entry<AdsProviderUnity>("UnityAds", 0, 30, 0, 2);
        Entry<AdsProviderChartboost>("Chartboost", 30, 15, 2, 1);
        Entry<AdsProviderApplovin>("AppLovin", 20, 15, 1, 0);
        am.intersitialFallbackProvider = am.videoFallbackProvider = admob;
    }

    /// <summary>The settings panel: music, sound and screenshot toggles (their X marks), restore purchases, reset progress, load from cloud.</summary>
    static SettingsPanel BuildSettingsPanel(Transform parent)
    {
        var s = AddUI<SettingsPanel>("SettingsPanel", parent);
        s.musicX = UI("MusicX", ShopButton("Music", s.transform, s.ToggleMusic).transform);
        s.sfxX = UI("SfxX", ShopButton("Sfx", s.transform, s.ToggleSFX).transform);
        s.screenshotX = UI("ScreenshotX", ShopButton("Screenshot", s.transform, s.ToggleScreenshot).transform);
        ShopButton("RestorePurchases", s.transform, s.RestorePurchases);
        ShopButton("ResetProgress", s.transform, s.OnResetProgressButtonClicked);
        ShopButton("LoadFromCloud", s.transform, s.OnLoadFromCloudButtonClicked);
        ShopButton("Close", s.transform, s.Close);
        s.loadingCloudDataIndicator = UI("LoadingCloudData", s.transform);
        s.loadingCloudDataFailedIndicator = UI("LoadingCloudDataFailed", s.transform);
        s.loadingCloudDataIndicator.SetActive(false);
        s.loadingCloudDataFailedIndicator.SetActive(false);
        return s;
    }

    /// <summary>The well-done screen's polaroid: the photo of the tower, shared with the game's logo watermarks when tapped.</summary>
    static Polaroid BuildPolaroid(Transform parent)
    {
        var p = AddUI<Polaroid>("Polaroid", parent);
        p.img = AddUI<RawImage>("Photo", p.transform);
        p.gameObject.AddComponent<Button>().onClick.AddListener(p.OnClicked);
        Texture2D Mark(string name, Color c) { var t = new Texture2D(8, 4) { name = name }; t.SetPixels(System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Repeat(c, 32))); t.Apply(); return t; }
        p.watermarks = new[] {
            new WatermarkEntry { texture = Mark("watermark_logo", Color.white), position = WatermarkLocation.BottomLeft, offset = new Vector2(2, 2) },
            new WatermarkEntry { texture = Mark("watermark_store", new Color(1, 1, 1, 0.5f)), position = WatermarkLocation.TopRight, offset = new Vector2(2, 2) } };
        return p;
    }
}
