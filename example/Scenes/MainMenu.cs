// Scene 1, "MainMenu": MenusManager with the main menu, the game-modes panel (and the stars and X-Mas map panels it
// opens), the map window (MapsManager, the classic regions and the master region with their map widgets) and settings.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static partial class Host
{
    /// <summary>
    /// Builds the main-menu scene in dependency order. MenusManager's mainMenu and settings panel
    /// must exist before BuildMenuServices, which parents its buttons to mm.mainMenu and wires the
    /// panel's buttons. Likewise the game-modes panel must exist before the stars and X-Mas panels
    /// that link back to it.
    /// </summary>
    static void BuildMainMenu()
    {
        BuildGameSystems(); // removes itself while the booted one lives; it is what restarts the game after a progress reset
        var cam = Add<Camera>("Main Camera");
        cam.tag = "MainCamera";
        cam.gameObject.AddComponent<AudioListener>();
        var canvas = UI("Canvas", null, typeof(Canvas)).transform;
        canvas.GetComponent<Canvas>().worldCamera = cam;

        var mm = AddUI<MenusManager>("Menus", canvas);
        mm.initializeOnAwake = true;
        Transform m = mm.transform;
        var menu = UI("MainMenu", m, typeof(MainMenu)).GetComponent<MainMenu>();
        mm.mainMenu = (RectTransform)menu.transform;
        // The menu and the maps both start at their "out" positions; MenusManager holds the target
        // positions it later moves them between.
        mm.mainMenu.anchoredPosition = mm.targetMainMenuPosition_Out;
        Btn("PlayButton", menu.transform, menu.StartGame);
        Btn("GameModesButton", menu.transform, mm.OnGameModesButtonClicked);
        Btn("ShopButton", menu.transform, menu.OnShopButtonClicked);
        mm.noAdsButton = Btn("NoAdsButton", menu.transform, mm.OnNoAdsButtonClicked);
        mm.buyAllLevelsButton = Btn("BuyAllLevelsButton", menu.transform, mm.OnBuyAllLevelsButtonClicked);
        mm.gameModesNew = UI("GameModesNew", menu.transform);
        mm.starsOverall = UI("StarsOverall", m);
        mm.diamondsOverall = Btn("DiamondsOverall", m, mm.OnDiamondClicked);
        // The home button is stored on the manager but starts hidden.
        mm.home = Inactive(Btn("HomeButton", m, mm.OnHomeButtonClick));
        mm.settings = UI("Settings", m);
        var settings = Popup<SettingsPanel>(mm.settings.transform);
        settings.musicX = UI("MusicX", settings.transform);
        settings.sfxX = UI("SfxX", settings.transform);
        settings.screenshotX = UI("ScreenshotX", settings.transform);
        settings.loadingCloudDataIndicator = Inactive(UI("LoadingCloudData", settings.transform));
        settings.loadingCloudDataFailedIndicator = Inactive(UI("LoadingCloudDataFailed", settings.transform));
        // The settings button only activates the popup; the popup's own buttons, Close among them,
        // are wired in BuildMenuServices.
        Btn("SettingsButton", mm.settings.transform, () => settings.gameObject.SetActive(true));
        BuildMenuServices(mm, settings);

        var maps = AddUI<MapsManager>("Maps", m);
        mm.maps = (RectTransform)maps.transform;
        mm.maps.anchoredPosition = mm.targetMapsPosition_Out;
        // The map window starts hidden under Maps. Both scrollers are added after it, so their
        // regions' positions are counted among the scroller's own children only.
        mm.mapWindow = Inactive(UI("MapWindow", maps.transform, typeof(MapsWindow))).GetComponent<MapsWindow>();
        maps.scroller = AddUI<Scroller>("Scroller", maps.transform);
        // Only World02 gets a wall, so only it can be locked behind stars.
        maps.regions = new[] { Region(maps.scroller, "World01", false, "01", "02", "03"), Region(maps.scroller, "World02", true, "04", "05") };
        maps.useMasterMode = true;
        maps.scrollerEndless = AddUI<Scroller>("MasterScroller", maps.transform);
        maps.regionsEndless = new[] { Region(maps.scrollerEndless, "Master", false, "mm_01") };

        var modes = mm.gameModesPanel = Popup<MainMenuGameModesPanel>(m);
        TapButtons(modes, ("Classic", modes.OnClassicButtonClicked), ("Master", modes.OnMasterButtonClicked), ("Stars", modes.OnStarsButtonClicked),
            ("XMass", modes.OnXMassButtonClicked), ("Endless", modes.OnEndlessButtonClicked), ("Return", modes.OnReturnButtonClicked));
        modes.starsButtonNewIndicator = UI("StarsNew", modes.transform);
        modes.masterUnlockInfo = UI("MasterUnlockInfo", modes.transform);
        modes.xmassUnlockInfo = UI("XMasUnlockInfo", modes.transform);
        modes.collectionModePanel = BuildCollectionModeMapsPanel(m, modes);
        modes.xmassModePanel = Popup<XMassModeMapsPanel>(m);
        // The back reference lets the X-Mas panel return to the modes panel; BuildXMassPanel then
        // adds its map-button prefab and Return button.
        modes.xmassModePanel.modesPanel = modes;
        modes.xmassModePanel.mapsRoot = UI("Maps", modes.xmassModePanel.transform).transform;
        BuildXMassPanel(modes.xmassModePanel);
    }

    /// <summary>A button whose click the scene wires to a handler.</summary>
    public static GameObject Btn(string name, Transform parent, UnityAction onClick)
    {
        // Image gives the button a raycast target. The GameObject is returned, not the Button, so
        // callers can store it or pass it through Inactive.
        var go = UI(name, parent, typeof(Image), typeof(Button));
        go.GetComponent<Button>().onClick.AddListener(onClick);
        return go;
    }

    // A map region: its map widgets (named after their maps), the steps leading to each, and a wall if stars unlock it.
    static MapsRegion Region(Scroller scroller, string name, bool walled, params string[] maps)
    {
        // Set on every call with the same curve, so building several regions on one scroller
        // leaves it unchanged.
        scroller.easing = AnimationCurve.EaseInOut(0, 0, 1, 1);
        var r = AddUI<MapsRegion>(name, scroller.transform);
        var rt = (RectTransform)r.transform;
        // The height grows 400 per map: three maps give 1080x1200, two give 1080x800.
        rt.sizeDelta = new Vector2(1080, 400 * maps.Length);
        // The region has just been parented, so childCount includes it. The first region sits at y
        // = 1200 × 0 = 0, the second at 1200 × 1 = 1200. The step is fixed at three maps' height
        // whatever the region's map count.
        rt.anchoredPosition = new Vector2(0, 400 * 3 * (scroller.transform.childCount - 1));
        r.background = (RectTransform)UI("Background", r.transform, typeof(Image)).transform;
        r.connections = (RectTransform)UI("Connections", r.transform).transform;
        r.mapsRoot = (RectTransform)UI("Maps", r.transform).transform;
        r.cloud = (RectTransform)UI("Cloud", r.transform).transform;
        if (walled)
        {
            r.wall = AddUI<MapWall>("Wall", r.transform);
            Tap(r.wall.gameObject, r.wall.OnButtonClicked);
            r.wall.starsToUnlock = AddUI<Text>("StarsToUnlock", r.wall.transform);
            r.wall.board = UI("Board", r.wall.transform);
        }
        for (int i = 0; i < maps.Length; i++)
        {
            // Each map gets a Steps object of the same name under Connections, holding three step
            // images.
            var steps = AddUI<Steps>(maps[i], r.connections);
            for (int s = 0; s < 3; s++) UI("Step" + s, steps.transform, typeof(Image));
            var w = UI(maps[i], r.mapsRoot, typeof(Image), typeof(Button), typeof(EventTrigger), typeof(MapLevelWidget)).GetComponent<MapLevelWidget>();
            ((RectTransform)w.transform).anchoredPosition = new Vector2(i % 2 == 0 ? -200 : 200, 400 * i);
            w.GetComponent<Button>().onClick.AddListener(w.OnButtonClicked);
            // A freshly added EventTrigger has no entries, so the two entries added here sit at
            // indexes 0 and 1. Both forward drags to the region, so dragging on a widget still
            // scrolls the map.
            var drag = w.GetComponent<EventTrigger>().triggers;
            drag.Add(new EventTrigger.Entry { eventID = EventTriggerType.BeginDrag });
            drag[0].callback.AddListener(r.OnBeginDrag);
            drag.Add(new EventTrigger.Entry { eventID = EventTriggerType.Drag });
            drag[1].callback.AddListener(r.OnDragPerformed);
            w.image = w.GetComponent<Image>();
            w.mapNumberText = AddUI<Text>("Number", w.transform);
            // Every '0' character is replaced by the letter 'O', so map "01" shows as "O1".
            w.mapNumberText.text = maps[i].Replace('0', 'O');
            w.wings = new[] { AddUI<Image>("WingLeft", w.transform), AddUI<Image>("WingRight", w.transform) };
            w.stars = new[] { AddUI<Image>("Star1", w.transform), AddUI<Image>("Star2", w.transform), AddUI<Image>("Star3", w.transform) };
            w.theLock = UI("Lock", w.transform);
            w.lockedSprite = Art("MapLocked");
            w.starActive = Art("StarActive");
            w.wingActive = Art("WingActive");
            w.buttonBackgrounds = new[] { Art("MapButton1"), Art("MapButton2"), Art("MapButton3"), Art("MapButton4") };
        }
        return r;
    }
}
