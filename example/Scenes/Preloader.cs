// Scene 0: GameSystems with the managers under it, MainMenuLoadingScreen, and the Preloader with its asset list.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static partial class Host
{
    /// <summary>
    /// Scene 0's builder, registered under build index 0 in Setup. GameSystems and its managers are
    /// built first, then the Preloader on its own root object.
    /// </summary>
    static void BuildPreloader()
    {
        BuildGameSystems();
        var pre = Add<Preloader>("Preloader");
        // The cast holds because UI creates the object with a RectTransform, which becomes its
        // transform.
        pre.filler = (RectTransform)UI("Filler", pre.transform).transform;
        pre.infoText = AddUI<Text>("InfoText", pre.transform);
        pre.resourcesToLoad = ScriptableObject.CreateInstance<PreloaderAssetsList>();
        // The three paths use the same ids as World01's maps below.
        pre.resourcesToLoad.list = new[] { "JSONLevels/01", "JSONLevels/02", "JSONLevels/03" };
    }

    /// <summary>GameSystems (a singleton kept between scenes) and MainMenuLoadingScreen, as every start scene holds them.</summary>
    public static GameSystems BuildGameSystems()
    {
        // Every manager below is a child of this object's transform t, so they all live and travel
        // with GameSystems.
        var gs = Add<GameSystems>("GameSystems");
        Transform t = gs.transform;

        var gm = Add<GameManager>("GameManager", t);
        // List order matters: gifts below take the cutter at index 2 and the music at indexes 1
        // and 2, and SoundManager's music clips follow this list's order.
        gm.przecinaki = new List<Przecinak> { Cutter("Cutter_Classic", 0), Cutter("Cutter_Saw", 150), Cutter("Cutter_Chicken", 300) };
        gm.musicItems = new List<MusicItem> { Music("Music_Classic", 0), Music("Music_Funky", 200), Music("Music_Facebook", 400) };
        // The hint pack costs 50 diamonds and holds 3 hints.
        gm.hintPack = Item<HintItem>("HintPack", 50);
        gm.hintPack.hintsCount = 3;
        gm.mapItem = Item<MapUnlock>("MapUnlock", 100);
        gm.svgRendererFixMaterial = Mat("SVGFix");
        gm.starsModePrefab = StarsModePrefab; gm.endlessModePrefab = EndlessModePrefab;

        var sm = Add<SubstanceManager>("SubstanceManager", t);
        // One template per SubstanceType value, each with a blank SVG asset.
        foreach (SubstanceType type in System.Enum.GetValues(typeof(SubstanceType)))
            sm.substanceTemplates.Add(new SubstanceTypeEntry { type = type, template = Template(type), vectorGraphic = ScriptableObject.CreateInstance<SVGImporter.SVGAsset>() });
        sm.fireMaterial = Mat("Fire");
        sm.customBlocksMaterialUI = Mat("BlocksUI");
        sm.customBlocksMaterialSprite = Mat("BlocksSprite");
        sm.customBlocksColorPalette = ScriptableObject.CreateInstance<SVGColorPalette>();
        // Six palette colours stepping by one sixth: i = 0 gives (0, 0, 1/6, 1), and i = 5 gives
        // (5/6, 0, 1, 1).
        for (int i = 0; i < 6; i++) sm.customBlocksColorPalette.colors.Add(new Vector4(i / 6f, 0, (i + 1) / 6f, 1));

        var lm = Add<LevelManager>("LevelManager", t);
        lm.patterns = new[] { new Texture2D(4, 4) { name = "Pattern" } };
        lm.hintTemplatePrefab = HintTemplate;
        // World01 needs 0 stars and holds maps 01 to 03; World02 needs 6 stars and holds 04 and
        // 05.
        lm.gameWorlds = new List<GameWorld> { World("World01", "WORLD 1", 0, "01", "02", "03"), World("World02", "WORLD 2", 6, "04", "05") };

        var snd = Add<SoundManager>("SoundManager", t);
        var clips = new List<AudioClip>();
        // Each id yields n clips numbered from 01 with two-digit padding, so ("07_stars", 2) gives
        // 07_stars_ver_01 and 07_stars_ver_02. The list makes 35 such clips, and the next line
        // adds 4 unnumbered ones, each 0.3 s.
        foreach (var (id, n) in new[] { ("01_click", 3), ("02_rotate", 4), ("03_select_from_top_bar", 4), ("04_drop_block", 4), ("07_stars", 2), ("08_stars_counter", 2), ("09_game_over", 5), ("10_damage_blocks", 3), ("11_cut_line", 4), ("15_buying_item", 4) })
            for (int i = 1; i <= n; i++) clips.Add(Clip(id + "_ver_" + i.ToString("00"), 0.3f));
        foreach (string id in new[] { "12_disappear_star", "13_error", "klodka", "shatter" }) clips.Add(Clip(id, 0.3f));
        snd.clips = clips.ToArray();
        // This reads the clips the Music calls above created, so it must stay after the musicItems
        // list is built.
        snd.musicClips = gm.musicItems.Select(m => m.clip).ToArray();
        snd.musicSource = snd.gameObject.AddComponent<AudioSource>();
        snd.musicPreviewSource = Add<AudioSource>("MusicPreview", snd.transform);

        // TouchesManager and Inputs share one object.
        Obj("TouchesManager", t, typeof(TouchesManager), typeof(Inputs));
        var pc = Add<PlayerController>("PlayerController", t);
        pc.swipeRotator = Add<SwipeRotator>("SwipeRotator", pc.transform);
        pc.rigidbodyGroup = Add<Rigidbody2DGroup>("RigidbodyGroup", pc.transform);
        Add<TimeManager>("TimeManager", t);
        // BuildShop creates the popups and BuildProgressPopups then wires their buttons, so this
        // order is required. The true flag lets the search also find inactive objects.
        BuildShop(Add<ShopManager>("ShopManager", t));
        BuildProgressPopups(t.GetComponentInChildren<ShopManager>(true), gm);
        Add<Purchaser>("Purchaser", t);

        // The AdsManager is also stored on GameSystems. Each Ads call takes interstitial weight,
        // video weight, interstitial priority and video priority, in that order.
        var ads = gs.adsManager = Add<AdsManager>("AdsManager", t);
        ads.providers = new List<AdsManager.ProviderEntry> { Ads<AdsProviderAdMob>(ads, 40, 30, 2, 1), Ads<AdsProviderUnity>(ads, 0, 40, 1, 2), Ads<AdsProviderChartboost>(ads, 30, 20, 0, 0), Ads<AdsProviderApplovin>(ads, 10, 10, 0, 0) };
        // The fallbacks are picked by index: 0 is AdMob, 1 is Unity. The cast below holds only
        // while Unity stays at index 1.
        ads.intersitialFallbackProvider = ads.providers[0].provider;
        ads.videoFallbackProvider = ads.providers[1].provider;
        var unityAds = (AdsProviderUnity)ads.providers[1].provider;
        (unityAds.appStoreGameID, unityAds.playStoreGameID) = ("1000001", "1000002");

        Add<CloudManager>("CloudManager", t);
        var gifts = Add<GiftsManager>("GiftsManager", t);
        // By list index: the chicken cutter, the Funky track and the Facebook track.
        gifts.chicken = gm.przecinaki[2];
        gifts.music = gm.musicItems[1];
        gifts.facebookMusic = gm.musicItems[2];
        Add<WindowManager>("WindowManager", t);
        var cm = Add<CameraManager>("CameraManager", t);
        var shot = Obj("ScreenshotCamera", cm.transform, typeof(Camera), typeof(ScreenshotCapturer));
        // The screenshot camera draws into a 256x256 texture with a 24-bit depth buffer and starts
        // inactive.
        shot.GetComponent<Camera>().targetTexture = new RenderTexture(256, 256, 24);
        shot.SetActive(false);
        cm.sc = shot.GetComponent<ScreenshotCapturer>();
        cm.desRenCam = Add<Camera>("DestructiblesCamera", cm.transform);
        cm.desRenCam.enabled = false;
        // The destructibles camera is disabled and draws into a 64x64 texture.
        cm.desRenCam.targetTexture = new RenderTexture(64, 64, 24);
        Add<SocialManager>("SocialManager", t);

        // The loading screen is a separate root object, not under GameSystems, and its three
        // overlays start inactive.
        var loading = Add<MainMenuLoadingScreen>("MainMenuLoadingScreen");
        loading.initializeOnAwake = true;
        loading.overlayIn = Inactive(UI("OverlayIn", loading.transform));
        loading.overlayOut = Inactive(UI("OverlayOut", loading.transform));
        loading.loadingInfo = Inactive(UI("LoadingInfo", loading.transform));
        // This runs last, because it fills the shop pages and popups that BuildShop made under gs.
        BuildShopAndServices(gs);
        return gs;
    }

    // The shop under ShopManager: its canvases, the (closed) shop pages and the popups, each with its Text fields.
    static void BuildShop(ShopManager shop)
    {
        shop.buttonActive = Art("ButtonActive");
        shop.buttonInactive = Art("ButtonInactive");
        shop.shopCanvas = Add<Canvas>("ShopCanvas", shop.transform);
        shop.popupsCanvas = Add<Canvas>("PopupsCanvas", shop.transform);
        // Tabs sit under the shop canvas, while popups sit directly under the popups canvas.
        Transform tabs = UI("Tabs", shop.shopCanvas.transform).transform, pops = shop.popupsCanvas.transform;
        shop.buttonCutters = AddUI<Image>("ButtonCutters", tabs);
        shop.buttonMusic = AddUI<Image>("ButtonMusic", tabs);
        shop.buttonImageEffects = AddUI<Image>("ButtonImageEffects", tabs);
        // Shops starts inactive, so every shop page begins closed.
        shop.shopsRoot = Inactive(UI("Shops", shop.shopCanvas.transform));
        shop.shopCutters = AddUI<ShopCutters>("ShopCutters", shop.shopsRoot.transform);
        shop.shopCutters.buyAllButton = UI("BuyAllButton", shop.shopCutters.transform);
        shop.shopMusic = AddUI<ShopMusic>("ShopMusic", shop.shopsRoot.transform);
        shop.shopMusic.buyAllButton = UI("BuyAllButton", shop.shopMusic.transform);
        shop.shopImageEffects = AddUI<ShopImageEffects>("ShopImageEffects", shop.shopsRoot.transform);
        shop.outOfDiamondsPopup = Popup<OutOfDiamondsPopup>(pops);
        shop.buyItemPopup = Popup<BuyItemPopup>(pops);
        shop.noAdsPopup = Popup<NoAdsPopup>(pops);
        shop.specialOfferPopup = Popup<SpecialOfferPopup>(pops);
        shop.notEnoughStarsPopup = Popup<NotEnoughStarsPopup>(pops);
        shop.unlockLevelPopup = Popup<UnlockLevelPopup>(pops);
        shop.restorePurchasesPopup = Popup<RestorePurchasesPopup>(pops);
        shop.skipLevelUnlockWorldPopup = Popup<SkipLevelUnlockWorld>(pops);
        shop.rateThisAppPopup = Popup<RateThisAppPopup>(pops);
        shop.joinOnFacebookPopup = Popup<JoinOnFacebook>(pops);
        shop.unlockMasterMode = Popup<UnlockMasterModePopup>(pops);
        shop.unlockAllLevelsPopup = Popup<UnlockAllLevelsPopup>(pops);
        shop.unlockAllCuttersPopup = Popup<UnlockAllCuttersPopup>(pops);
        shop.unlockAllMusicPopup = Popup<UnlockAllMusicPopup>(pops);
        shop.removeAllAdsPopup = Popup<RemoveAllAdsPopup>(pops);
        // The endless revive popup comes from its own builder rather than from Popup.
        shop.endlessRevivePopup = BuildEndlessRevivePopup(pops);
        shop.xMasGiftPopup = Popup<XMasGiftPopup>(pops);
        shop.unlockedChicken = Inactive(UI("UnlockedChicken", pops));
        shop.unlockedMusic = Inactive(UI("UnlockedMusic", pops));
    }

    /// <summary>A closed popup: the component on an inactive UI object, each of its Text fields a child Text.</summary>
    public static T Popup<T>(Transform parent) where T : Component
    {
        var c = Inactive(UI(typeof(T).Name, parent)).AddComponent<T>();
        // Only public fields whose type is exactly Text get filled, each with a child Text named
        // after the field. Fields of a subclass of Text are skipped.
        foreach (var f in typeof(T).GetFields().Where(f => f.FieldType == typeof(Text))) f.SetValue(c, AddUI<Text>(f.Name, c.transform));
        return c;
    }

    /// <summary>
    /// Returns the same object, so a call can be wrapped in place.
    /// </summary>
    public static GameObject Inactive(GameObject go) { go.SetActive(false); return go; }

    /// <summary>
    /// Every material uses the SVG shader; only the name tells them apart.
    /// </summary>
    static Material Mat(string name) => new Material(Shader.Find("SVG")) { name = name };

    // A shop item prefab (cutter, music, hint pack, map unlock).
    static T Item<T>(string name, int cost) where T : PurchaseableItem
    {
        T item = null;
        // The lines after this read item, which is assigned inside the callback, so they rely on
        // BuildPrefab running the callback before it returns.
        EngineHost.BuildPrefab(name, r => { r.AddComponent<RectTransform>(); item = r.AddComponent<T>(); });
        // For example, "Cutter_Classic" becomes shopName "Cutter Classic" and shopID
        // "CUTTER_CLASSIC".
        item.shopName = name.Replace('_', ' ');
        item.shopDiamondsCost = cost;
        item.shopID = name.ToUpperInvariant();
        return item;
    }

    static MusicItem Music(string name, int cost)
    {
        var m = Item<MusicItem>(name, cost);
        m.trackID = name;
        // Each track is a silent 120-second clip, with one cover Image as a child.
        m.clip = Clip(name, 120);
        m.images = new[] { AddUI<Image>("Cover", m.transform) };
        return m;
    }

    // A substance template prefab (Glass has its own component and a material it copies).
    static Substance Template(SubstanceType type)
    {
        Substance s = null;
        EngineHost.BuildPrefab("Substance_" + type, r => s = (Substance)r.AddComponent(type == SubstanceType.Glass ? typeof(Substance_Glass) : typeof(Substance)));
        s.material = Mat(type.ToString());
        // Metal weighs 2 times, Wood 0.8 times and the other substances 1 time. On the next line,
        // Glass gets impact resistance 0 and the rest get 0.5.
        s.massMultiplier = type == SubstanceType.Metal ? 2 : type == SubstanceType.Wood ? 0.8f : 1;
        s.resistanceTable.Add(new DamageResistanceEntry(DamageType.Impact, type == SubstanceType.Glass ? 0 : 0.5f));
        return s;
    }

    // A world of the classic mode; its grounds are the prefabs registered under Resources "Grounds/".
    static GameWorld World(string id, string name, int stars, params string[] maps) =>
        new GameWorld { id = id, name = name, requiredStars = stars, maps = maps.ToList(), groundLevels = Resources.LoadAll<GameObject>("Grounds") };

    static AdsManager.ProviderEntry Ads<T>(AdsManager ads, float interstitialWeight, float videoWeight, int interstitialPriority, int videoPriority) where T : AdsProvider
    {
        var cfg = new AdsManager.ProviderEntryPlatformConfiguration { intersitialWeight = interstitialWeight, videoWeight = videoWeight, intersitialPriority = interstitialPriority, videoPriority = videoPriority };
        // One configuration object serves both android and iOS. The provider is a child of the
        // AdsManager, named after its type.
        return new AdsManager.ProviderEntry { name = typeof(T).Name, android = cfg, iOS = cfg, provider = Add<T>(typeof(T).Name, ads.transform) };
    }
}
