// In-app purchases, ads, gifts, settings, cloud save, achievements and sharing (jobs 15-20) and the rules they rest on.
using System;
using System.Collections.Generic;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.Purchasing;
using VoxelBusters.NativePlugins;
using Xunit;

public class ServicesTests
{
    /// <summary>
    /// Shop reads ShopManager.self on every use, so after a reboot it gives the new instance and
    /// not one captured earlier.
    /// </summary>
    static ShopManager Shop => ShopManager.self;

    // Boots, unlocks the map and opens it from the classic maps.
    static void LoadMap(string map, string cloudFile = null)
    {
        // The cloud file is passed through so a test can run two launches against the same cloud
        // file.
        TestHost.BootToMainMenu(null, cloudFile);
        // Unlocking first lets the helper open maps past the starting one, such as "03" in the
        // achievement test.
        GameManager.UnlockLevel(map);
        Play.OpenMap(map);
    }

    // Places every block; steps until the well-done screen has shown its stars (and what comes after them).
    static GameFinishedScreen_WellDone Win()
    {
        // Handles are placed in index order. The screen is fetched before the wait, so the
        // predicate polls that one component. StepUntil gives false if it never becomes active
        // within 20, which fails the test.
        for (int i = 0; i < Play.Handles.Length; i++) Play.Place(i);
        var screen = GameUI.findSelf.levelCompletedScreen.GetComponent<GameFinishedScreen_WellDone>();
        Assert.True(Host.StepUntil(() => screen.gameObject.activeSelf, 20));
        // The extra Run(3) lets callers read gifts, popups and the polaroid without stepping
        // again.
        EngineHost.Run(3);
        return screen;
    }

    static void Lose()
    {
        // Lose drags the first block, lets it go, then raises a trigger between its collider and
        // the one on the object tagged GROUND_LEVEL. The level-failed screen must then show within
        // StepUntil's limit of 3.
        DragableObject block = Play.Drag(0);
        Play.ReleaseAndCut();
        EngineHost.Trigger(block.GetComponent<Collider2D>(), GameObject.FindGameObjectWithTag("GROUND_LEVEL").GetComponent<Collider2D>());
        Assert.True(Host.StepUntil(() => GameUI.findSelf.levelFailedScreen.activeSelf, 3));
    }

    /// <summary>
    /// The true argument searches inactive children, so the panel is found while settings is
    /// hidden. MenusManager.findSelf is re-read on each use, so after a reload this returns the new
    /// panel.
    /// </summary>
    static SettingsPanel Settings => MenusManager.findSelf.settings.GetComponentInChildren<SettingsPanel>(true);

    // Lets the game idle until the given time (in long frames, with one physics step each).
    static void RunUntil(float time)
    {
        // The old fixed step is restored at the end, so steps after RunUntil use the usual physics
        // rate. At 0.3 per step, reaching time 601 takes about 2004 steps.
        float fixedStep = Time.fixedDeltaTime;
        // Time.time is absolute, so the argument is a moment and not a duration. If that moment
        // has passed the loop does nothing, which is why later callers add Time.time to a delay.
        Time.fixedDeltaTime = 0.3f;
        while (Time.time < time) EngineHost.Step(0.3f);
        Time.fixedDeltaTime = fixedStep;
    }

    [Fact]
    public void ANoAdsPurchaseIsUnpaidByDefaultAndGrantedWhenTheStoreApprovesRestoreSaysWhatTheStoreAnswered()
    {
        TestHost.BootToMainMenu();
        MenusManager menus = MenusManager.findSelf;
        menus.OnNoAdsButtonClicked();
        Assert.True(Shop.noAdsPopup.gameObject.activeSelf);
        // approvePurchases is still false here, so this first attempt must leave no-ads off.
        Shop.noAdsPopup.BuyNoAds();
        Assert.False(GameManager.IsNoAdsEnabled());
        UnityPurchasing.approvePurchases = true;
        Shop.noAdsPopup.BuyNoAds();
        // An approved grant also closes the popup and hides the menu's no-ads button.
        Assert.True(GameManager.IsNoAdsEnabled());
        Assert.False(Shop.noAdsPopup.gameObject.activeSelf);
        Assert.False(menus.noAdsButton.activeSelf);

        var settings = Settings;
        // Restore shows the failed text on the default Android platform and the successful text
        // only on iPhone. The finally puts the platform back to Android even if the call throws.
        settings.RestorePurchases();
        Assert.True(Shop.restorePurchasesPopup.textFailed.activeSelf);
        EngineHost.Platform = RuntimePlatform.IPhonePlayer;
        try { settings.RestorePurchases(); } finally { EngineHost.Platform = RuntimePlatform.Android; }
        Assert.True(Shop.restorePurchasesPopup.textSuccessful.activeSelf);
    }

    [Fact]
    public void EveryBuyButtonEndsUnpaidAndEachApprovedProductGrantsWhatPurchaserSays()
    {
        TestHost.BootToMainMenu();
        var ood = Shop.outOfDiamondsPopup;
        // The order of this array is relied on below. Indexes 0-2 are the diamond packs, 3 is
        // no-ads, 4 remove-all-ads, 5 all levels, 6 all cutters, 7 all music and 8 the special
        // offer.
        Action[] buys = { ood.BuyDiamonds0300, ood.BuyDiamonds1000, ood.BuyDiamonds3000, Shop.noAdsPopup.BuyNoAds, Shop.removeAllAdsPopup.OnBuyButtonClicked,
            Shop.unlockAllLevelsPopup.OnBuyButtonClicked, Shop.unlockAllCuttersPopup.OnBuyButtonClicked, Shop.unlockAllMusicPopup.OnBuyButtonClicked, Shop.specialOfferPopup.BuySpecialOffer };
        // The prefs file text must be identical after every unapproved buy, which shows none of
        // them wrote anything.
        string prefs = System.IO.File.ReadAllText(PlayerPrefs.FilePath);
        foreach (Action buy in buys) buy();
        Assert.Equal(prefs, System.IO.File.ReadAllText(PlayerPrefs.FilePath));

        UnityPurchasing.approvePurchases = true;
        bool All(IEnumerable<PurchaseableItem> items) => items.All(i => GameManager.IsItemUnlocked(i.shopID));
        GameManager gm = GameManager.findSelf;
        buys[0](); buys[1](); buys[2]();
        // The three packs must add up to 4300, as 300 + 1000 + 3000 by their names. That holds
        // only because the boot starts at zero diamonds.
        Assert.Equal(4300, GameManager.GetDiamondsCount());
        buys[6]();
        // The all-cutters buy unlocks every cutter item and the all-cutters key, but no music,
        // which the next check confirms.
        Assert.True(All(gm.przecinaki) && GameManager.IsItemUnlocked(PrefsPath.allCuttersKey));
        Assert.False(All(gm.musicItems));
        buys[7]();
        Assert.True(All(gm.musicItems) && GameManager.IsItemUnlocked(PrefsPath.allMusicKey));
        // Level "05" is locked before the all-levels buy. After it every level from LevelManager
        // and World02 must be unlocked.
        Assert.False(GameManager.IsLevelUnlocked("05"));
        buys[5]();
        Assert.True(LevelManager.GetAllLevels().All(l => GameManager.IsLevelUnlocked(l.name)) && GameManager.IsWorldUnlocked("World02"));
        buys[4]();
        Assert.True(GameManager.IsNoAdsEnabled());

        TestHost.BootToMainMenu();
        // Approval is set again after the boot, so it holds for this purchase whatever the boot
        // does with it.
        UnityPurchasing.approvePurchases = true;
        Shop.specialOfferPopup.BuySpecialOffer();
        // The special offer counts four parts, and alone it unlocks every cutter, every music item
        // and level "05".
        Assert.Equal(4, ShopManager.SpecialOfferPartsUnlocked());
        Assert.True(All(GameManager.findSelf.przecinaki) && All(GameManager.findSelf.musicItems) && GameManager.IsLevelUnlocked("05"));
    }

    [Fact]
    public void AGameOverShowsAnInterstitialOnlyOnceItsIntervalHasPassedAndNeverWithNoAds()
    {
        var shown = new List<string>();
        // Interstitials are counted from log lines, so the handler is removed in finally and
        // cannot count ads in other tests.
        Application.LogCallback log = (text, trace, type) => { if (text.StartsWith("AdsManager: ShowInterstitial")) shown.Add(text); };
        Application.logMessageReceived += log;
        try
        {
            LoadMap("01");
            // This first loss comes before the game-over delay has passed since start, so no ad
            // may show.
            Lose();
            Assert.Empty(shown);
            // The delay is used as an absolute time here, which puts the game past it measured
            // from start. The next loss must then show exactly one ad.
            RunUntil(AdsManager.findSelf.intersitialMinimumDelayGameOver);
            GameUI.findSelf.OnRestartLevelButtonClick();
            Play.WaitForLevel("01");
            Lose();
            Assert.Single(shown);
            // With no-ads unlocked, a further full interval still leaves the count at one.
            GameManager.UnlockNoAds();
            RunUntil(Time.time + AdsManager.findSelf.intersitialMinimumDelayGameOver);
            GameUI.findSelf.OnRestartLevelButtonClick();
            Play.WaitForLevel("01");
            Lose();
            Assert.Single(shown);
        }
        finally { Application.logMessageReceived -= log; }
    }

    [Fact]
    public void AdsManagerPicksProvidersByWeightAndKeepsItsIntervals()
    {
        TestHost.BootToMainMenu();
        EngineHost.Run(3);
        AdsManager ads = AdsManager.findSelf;
        // Before any ad, the active interstitial provider must be the provider with the highest
        // intersitialPriority.
        Assert.Same(ads.providers.OrderByDescending(p => p.intersitialPriority).First().provider, ads.intersitialActiveProvider);
        // Right after boot a well-done interstitial is refused. The loop below shows 400
        // null-location interstitials back to back, all accepted.
        Assert.False(ads.ShowInterstitial(null, AdsManager.INTERSITIAL_LOCATION_WELLDONE));

        // A fixed seed makes the 400 weighted picks repeatable.
        UnityEngine.Random.InitState(7);
        int closed = 0, watched = 0, n = 400;
        var interstitials = new List<AdsProvider>();
        var videos = new List<AdsProvider>();
        // Each round shows an interstitial and a video, then steps once. Every close and watch
        // callback must fire once per show, and the active providers are recorded after the step.
        for (int i = 0; i < n; i++)
        {
            Assert.True(ads.ShowInterstitial(() => closed++, null));
            Assert.True(ads.ShowVideo(() => watched++, null));
            EngineHost.Step();
            interstitials.Add(ads.intersitialActiveProvider);
            videos.Add(ads.videoActiveProvider);
        }
        Assert.Equal(n, closed);
        Assert.Equal(n, watched);
        foreach (var p in ads.providers)
        {
            // Each provider's share of picks must lie within 0.07 of its share of the total
            // weight. For an expected share of 0.75, that allows 272 to 328 of the 400 picks.
            Assert.InRange(interstitials.Count(x => x == p.provider) / (float)n - p.intersitialWeight / ads.providers.Sum(x => x.intersitialWeight), -0.07, 0.07);
            Assert.InRange(videos.Count(x => x == p.provider) / (float)n - p.videoWeight / ads.providers.Sum(x => x.videoWeight), -0.07, 0.07);
        }

        // Once the well-done delay has passed one well-done ad shows and a second is refused. A
        // game-over ad is still accepted once, so each location keeps its own interval.
        RunUntil(ads.intersitialMinimumDelayWellDone);
        Assert.True(ads.ShowInterstitial(null, AdsManager.INTERSITIAL_LOCATION_WELLDONE));
        EngineHost.Step();
        Assert.False(ads.ShowInterstitial(null, AdsManager.INTERSITIAL_LOCATION_WELLDONE));
        Assert.True(ads.ShowInterstitial(null, AdsManager.INTERSITIAL_LOCATION_GAMEOVER));
        Assert.False(ads.ShowInterstitial(null, AdsManager.INTERSITIAL_LOCATION_GAMEOVER));
        // Past removeAllAdsPopupInterval a null-location show also opens the remove-all-ads popup
        // with its price. After no-ads is unlocked the same show is refused.
        RunUntil(ads.removeAllAdsPopupInterval);
        Assert.True(ads.ShowInterstitial(null, null));
        Assert.True(Shop.removeAllAdsPopup.gameObject.activeSelf);
        Assert.Equal("$0.99", Shop.removeAllAdsPopup.priceText.text);
        GameManager.UnlockNoAds();
        Assert.False(ads.ShowInterstitial(null, null));
    }

    [Fact]
    public void OnIOSUnityAdsStartWithTheAppStoreGameIdAndAWatchedVideoAlsoReportsItsClose()
    {
        EngineHost.Platform = RuntimePlatform.IPhonePlayer;
        try
        {
            TestHost.BootToMainMenu();
            EngineHost.Run(3);
            AdsManager ads = AdsManager.findSelf;
            // On iPhone the video provider is the Unity one, and Advertisement.gameId must equal
            // its App Store id.
            var unity = Assert.IsType<AdsProviderUnity>(ads.videoActiveProvider);
            Assert.Equal(unity.appStoreGameID, UnityEngine.Advertisements.Advertisement.gameId);
            int watched = 0, closed = 0;
            // One step after the show, a watched video has called both callbacks, giving (1, 1).
            Assert.True(ads.ShowVideo(() => watched++, () => closed++));
            EngineHost.Step();
            Assert.Equal((1, 1), (watched, closed));
        }
        finally { EngineHost.Platform = RuntimePlatform.Android; }
    }

    [Fact]
    public void AdMobShowsAFreshInterstitialAfterEachOneCloses()
    {
        TestHost.BootToMainMenu();
        EngineHost.Run(3);
        AdsManager ads = AdsManager.findSelf;
        AdsProvider adMob = ads.intersitialActiveProvider;
        Assert.IsType<AdsProviderAdMob>(adMob);
        for (int i = 0; i < 3; i++)
        {
            // The active provider is reset to AdMob before each show, so all three shows go to it.
            // Each must succeed after the one before closed during its step.
            ads.intersitialActiveProvider = adMob;
            Assert.True(ads.ShowInterstitial(null, null));
            EngineHost.Step();
        }
    }

    [Fact]
    public void TheRateButtonOpensTheStoreOfTheDevicesPlatform()
    {
        TestHost.BootToMainMenu();
        ShopManager.ShowPopup_RateThisApp();
        RateThisAppPopup rate = Shop.rateThisAppPopup;
        var opened = new List<string>();
        // Opened URLs are taken from log lines. 21 is the length of "Application.OpenURL: ", so
        // Substring keeps only the URL.
        Application.LogCallback log = (text, trace, type) => { if (text.StartsWith("Application.OpenURL: ")) opened.Add(text.Substring(21)); };
        Application.logMessageReceived += log;
        try
        {
            TestHost.Tap("Rate", rate);
            EngineHost.Platform = RuntimePlatform.IPhonePlayer;
            TestHost.Tap("Rate", rate);
        }
        finally { EngineHost.Platform = RuntimePlatform.Android; Application.logMessageReceived -= log; }
        // The Android tap must open androidUrl and then the iPhone tap iosUrl, in that order.
        Assert.Equal(new[] { rate.androidUrl, rate.iosUrl }, opened);
    }

    [Fact]
    public void TheFreeDiamondsVideoAdds100Diamonds()
    {
        TestHost.BootToMainMenu();
        EngineHost.Run(3);
        TestHost.Tap("DiamondsOverall");
        Assert.True(Shop.outOfDiamondsPopup.gameObject.activeSelf);
        int diamonds = GameManager.GetDiamondsCount();
        // The video finishes within one step, adding 100 diamonds and closing the popup.
        Shop.outOfDiamondsPopup.OnFreeDiamondsClicked();
        EngineHost.Step();
        Assert.Equal(diamonds + 100, GameManager.GetDiamondsCount());
        Assert.False(Shop.outOfDiamondsPopup.gameObject.activeSelf);
    }

    [Fact]
    public void AfterAWinSevenMinutesOfPlayGiveTheChickenCutterAndTenMinutesLaterTheRatePopupAsks()
    {
        LoadMap("01");
        // Total play time is set to 420 seconds (7 × 60) before the win. The win's gift check then
        // gives the chicken cutter but not the music gift.
        ObscuredPrefs.SetFloat(PrefsPath.timeInGameTotal, 7 * 60);
        Win();
        GiftsManager gifts = GiftsManager.findSelf;
        Assert.True(Shop.unlockedChicken.activeSelf);
        Assert.True(GameManager.IsItemUnlocked(gifts.chicken.shopID));
        Assert.False(GameManager.IsItemUnlocked(gifts.music.shopID));
        // The popup's Show button must open the cutters shop with the chicken already selected.
        Shop.unlockedChicken.transform.Find("Show").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
        Assert.True(Shop.shopCutters.gameObject.activeInHierarchy);
        Assert.True(GameManager.IsItemSelected(gifts.chicken.shopID));
        Shop.OnReturnButtonClicked();
        Assert.False(Shop.rateThisAppPopup.gameObject.activeSelf);

        // No-ads and both music gifts are unlocked so the second win has only the rate popup left
        // to show. RunUntil(601) idles to just past 600 seconds of game time.
        GameManager.UnlockNoAds();
        GameManager.UnlockItem(gifts.music.shopID);
        GameManager.UnlockItem(gifts.facebookMusic.shopID);
        RunUntil(601);
        GameUI.findSelf.OnRestartLevelButtonClick();
        Play.WaitForLevel("01");
        Win();
        Assert.True(Shop.rateThisAppPopup.gameObject.activeSelf);
        Shop.rateThisAppPopup.OnRateButtonClicked();
        // Rating stores 1 under appRated.
        Assert.Equal(1, ObscuredPrefs.GetInt(PrefsPath.appRated));
    }

    [Fact]
    public void GiftsComeInGiftsManagersOrder()
    {
        TestHost.BootToMainMenu();
        GiftsManager gifts = GiftsManager.findSelf;
        GameObject Evaluate()
        {
            // Evaluate runs one EvaluateGifts coroutine, steps once and returns the active popup
            // of the four, or null. SingleOrDefault throws if two are active, so this also checks
            // that at most one shows.
            gifts.StartCoroutine(gifts.EvaluateGifts());
            EngineHost.Step();
            return new[] { Shop.unlockedChicken, Shop.unlockedMusic, Shop.specialOfferPopup.gameObject, Shop.joinOnFacebookPopup.gameObject }.SingleOrDefault(p => p.activeSelf);
        }
        // With 15 minutes played the chicken comes first. The music gift comes once the chicken
        // popup is hidden, and nothing comes until timeToShowFacebook.
        ObscuredPrefs.SetFloat(PrefsPath.timeInGameTotal, 15 * 60);
        Assert.Same(Shop.unlockedChicken, Evaluate());
        Shop.unlockedChicken.SetActive(false);
        Assert.Same(Shop.unlockedMusic, Evaluate());
        Shop.unlockedMusic.SetActive(false);
        Assert.Null(Evaluate());
        RunUntil(gifts.timeToShowFacebook);
        // At that time the special offer shows first. Closing it brings the join-on-Facebook popup
        // on the next step.
        Assert.Same(Shop.specialOfferPopup.gameObject, Evaluate());
        Shop.specialOfferPopup.Close();
        EngineHost.Step();
        Assert.True(Shop.joinOnFacebookPopup.gameObject.activeSelf);
        Shop.joinOnFacebookPopup.OnLikeButtonClicked();
        Shop.joinOnFacebookPopup.gameObject.SetActive(false);
        EngineHost.Step();
        // Liking unlocks the Facebook music gift. After that GetLastGiftPopupsCount is 2 and no
        // further gift appears.
        Assert.Equal(2, gifts.GetLastGiftPopupsCount());
        Assert.True(GameManager.IsItemUnlocked(gifts.facebookMusic.shopID));
        Assert.Null(Evaluate());
    }

    [Fact]
    public void SettingsToggleMusicSoundAndScreenshotsAndResetProgressClearsThePrefs()
    {
        TestHost.BootToMainMenu();
        var settings = Settings;
        // The panel is opened through its sibling SettingsButton. Each toggle is then checked in
        // prefs, in sound state and in its cross marker.
        settings.transform.parent.Find("SettingsButton").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
        Assert.True(settings.gameObject.activeInHierarchy);
        settings.ToggleMusic();
        Assert.Equal(0, ObscuredPrefs.GetInt(PrefsPath.musicEnabled));
        Assert.False(SoundManager.self.musicSource.enabled);
        Assert.True(settings.musicX.activeSelf);
        settings.ToggleSFX();
        Assert.Equal(0, SoundManager.GetSFXState());
        Assert.True(settings.sfxX.activeSelf);
        settings.ToggleScreenshot();
        Assert.False(GameManager.IsScreenshotEnabled());
        settings.ToggleMusic();
        // Turning music back on must both enable the source and start it playing.
        Assert.True(SoundManager.self.musicSource.enabled && SoundManager.self.musicSource.isPlaying);

        GameManager.AddDiamonds(500);
        // Reset reloads the game, so the wait is for new MapsManager and GameManager instances.
        // Afterwards the 500 diamonds are gone, sound and screenshots are back on, World01 is
        // unlocked and no engine exception was raised.
        settings.OnResetProgressButtonClicked();
        Assert.True(Host.StepUntil(() => MapsManager.findSelf != null && GameManager.findSelf != null, 10));
        EngineHost.Run(1);
        Assert.Equal(0, GameManager.GetDiamondsCount());
        Assert.Equal(1, SoundManager.GetSFXState());
        Assert.True(GameManager.IsScreenshotEnabled());
        Assert.True(GameManager.IsWorldUnlocked("World01"));
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void UnlocksAreSavedToTheCloudAndLoadingFromItBringsBackHigherValues()
    {
        TestHost.BootToMainMenu();
        CloudServices cloud = NPBinding.CloudServices;
        GameManager.UnlockLevel("02");
        // An unlock writes "LU_02" true to the cloud at once. Diamond changes write the net count,
        // 200 − 50 = 150, under "SDC".
        Assert.True(cloud.GetBool("LU_02"));
        GameManager.AddDiamonds(200);
        GameManager.RemoveDiamonds(50);
        Assert.Equal(150, cloud.GetLong("SDC"));
        EngineHost.Run(3);
        // These cloud values are set higher than the local ones. Loading from the cloud rebuilds
        // GameSystems, detected by its instance changing, and brings back 900 diamonds and level
        // 04.
        cloud.SetLong("SDC", 900);
        cloud.SetBool("LU_04", true);
        GameSystems systems = GameSystems.self;
        Settings.gameObject.SetActive(true);
        Settings.OnLoadFromCloudButtonClicked();
        Assert.True(Host.StepUntil(() => GameSystems.self != systems && MapsManager.findSelf != null, 10));
        Assert.Equal(900, GameManager.GetDiamondsCount());
        Assert.True(GameManager.IsLevelUnlocked("04"));
    }

    [Fact]
    public void ALaunchOnFreshPrefsLoadsAnEarlierLaunchsProgressFromItsCloudFile()
    {
        // The same temporary file is the cloud file for both boots. The second boot passes no
        // prefs path, so only the cloud can carry the progress.
        string cloudFile = System.IO.Path.GetTempFileName();
        LoadMap("01", cloudFile);
        Win();
        GameManager gm = GameManager.findSelf;
        GameManager.AddDiamonds(1000);
        // Both purchases must succeed with the 1000 added diamonds. Diamonds and stars are
        // captured after them as the values to restore.
        Assert.True(gm.przecinaki[1].Purchase() && gm.musicItems[1].Purchase());
        var saved = (GameManager.GetDiamondsCount(), GameManager.GetTotalStarsCount());
        Assert.Contains("\"IU_0365820457\":\"True\"", System.IO.File.ReadAllText(cloudFile)); // the saw's key, as in every launch

        TestHost.BootToMainMenu(null, cloudFile);
        TestHost.Tap("SettingsButton");
        GameSystems systems = GameSystems.self;
        TestHost.Tap("LoadFromCloud");
        // A change of GameSystems.self marks the reload. gm is then re-read because the old
        // GameManager is replaced.
        Assert.True(Host.StepUntil(() => GameSystems.self != systems && MapsManager.findSelf != null, 10));
        EngineHost.Run(1);
        gm = GameManager.findSelf;
        Assert.Equal(saved, (GameManager.GetDiamondsCount(), GameManager.GetTotalStarsCount()));
        Assert.True(GameManager.IsLevelUnlocked("02") && GameManager.IsItemUnlocked(gm.przecinaki[1].shopID) && GameManager.IsItemUnlocked(gm.musicItems[1].shopID));
    }

    [Fact]
    public void CloudChangesMergeIntoThePrefsByTheBetterValue()
    {
        TestHost.BootToMainMenu();
        CloudServices cloud = NPBinding.CloudServices;
        GameManager.AddDiamonds(300);
        GameManager.SetLevelStarsRecord("01", 2);
        GameManager.SetLevelTimeRecord("01", 20);
        // Values worse than the local ones change nothing: fewer diamonds (100 < 300), fewer stars
        // (1 < 2) and a slower time (30 > 20).
        cloud.ChangeExternally("SDC", 100);
        cloud.ChangeExternally("LSR_01", 1);
        cloud.ChangeExternally("LTR_01", 30.0);
        Assert.Equal((300, 2, 20f), (GameManager.GetDiamondsCount(), GameManager.GetLevelStarsRecord("01"), GameManager.GetLevelTimeRecord("01")));
        // Better values replace local ones: more diamonds and stars, the shorter time 12.5, plus
        // hints and master mode.
        cloud.ChangeExternally("SDC", 800);
        cloud.ChangeExternally("LSR_01", 3);
        cloud.ChangeExternally("LTR_01", 12.5);
        cloud.ChangeExternally("PHC", 5);
        cloud.ChangeExternally("MMU", true);
        Assert.Equal((800, 3, 12.5f, 5), (GameManager.GetDiamondsCount(), GameManager.GetLevelStarsRecord("01"), GameManager.GetLevelTimeRecord("01"), GameManager.GetHintsCount()));
        Assert.True(GameManager.IsMasterModeUnlocked());
        GameManager.SetEndlessModeTopBlocks(12);
        GameManager.SetEndlessModeTime(50);
        // The endless values are written to the cloud directly, so only the explicit load below
        // merges them.
        cloud.SetLong("ETP", 5);
        cloud.SetDouble("ETT", 10);
        CloudManager.LoadPlayerData(null); // a sync: the cloud's lower endless best leaves the local one
        Assert.Equal((12, 50f), (GameManager.GetEndlessModeTopBlocks(), GameManager.GetEndlessModeTopTime()));
    }

    [Fact]
    public void FinishingAWorldReportsItsAchievementAndTheLeaderboardScores()
    {
        LoadMap("03");
        Win();
        GameServices services = NPBinding.GameServices;
        // Winning map "03" must report the world-01 achievement with progress 100. It also scores
        // 1 on the levels leaderboard and the total stars on the stars leaderboard.
        Assert.Contains(new KeyValuePair<string, double>("<ACHIEVEMENT_ID_WORLD_01>", 100), services.reportedProgress);
        Assert.Contains(new KeyValuePair<string, long>(SocialManager.self.leaderboardLevelsID, 1), services.reportedScores);
        Assert.Contains(new KeyValuePair<string, long>(SocialManager.self.leaderboardStarsID, GameManager.GetTotalStarsCount()), services.reportedScores);
        GameUI.findSelf.GoToMainMenu();
        Assert.True(Host.StepUntil(() => GameManager.IsMainMenuLoaded() && MenusManager.findSelf != null, 10));
        foreach (string b in new[] { "AchievementsButton", "LeaderboardsButton" })
            MenusManager.findSelf.mainMenu.Find(b).GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
        // The achievements and leaderboards buttons must open those UIs in click order, the
        // leaderboard with the levels id.
        Assert.Equal(new[] { "achievements", "leaderboard " + SocialManager.self.leaderboardLevelsID }, services.shownUIs);
    }

    [Fact]
    public void TappingThePolaroidSharesTheWatermarkedPhoto()
    {
        LoadMap("01");
        Polaroid polaroid = Win().polaroid;
        Assert.True(polaroid.gameObject.activeSelf);
        // The texture is kept before sharing so the shared image can be compared with the unshared
        // photo.
        var photo = (Texture2D)polaroid.img.texture;
        polaroid.GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
        // Single requires exactly one share sheet, and it must carry the polaroid's description.
        ShareSheet sheet = NPBinding.Sharing.shared.Single();
        Assert.Equal(polaroid.description, sheet.Text);
        Assert.Equal(Color.white, sheet.Image.GetPixel(2, 2)); // the logo, bottom left (rows count from the bottom)
        // The photo has no white at (2, 2), so the white the sheet's image has there is not from
        // the photo.
        Assert.NotEqual(Color.white, photo.GetPixel(2, 2));
    }
}
