// Progress: the popups ShopManager opens and GameManager's hint pack (scene 0), the X-Mas maps panel and MapsManager's master regions (scene 1).
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static partial class Host
{
    static Text PopupText(string name, Transform parent, string text = "") { var t = AddUI<Text>(name, parent); t.text = text; return t; }
    static Button PopupButton(string name, Transform parent, UnityAction onClick) { var b = AddUI<Button>(name, parent); b.onClick.AddListener(onClick); return b; }
    static T ProgressPopup<T>(Transform root) where T : Component
    {
        var p = AddUI<T>(typeof(T).Name, root);
        p.gameObject.SetActive(false);
        PopupButton("Close", p.transform, () => p.gameObject.SetActive(false));
        return p;
    }

    /// <summary>Scene 0: the progress popups under ShopManager's popups canvas, and GameManager's hint pack.</summary>
    public static void BuildPopups(ShopManager shop, GameManager game)
    {
        Transform root = shop.popupsCanvas.transform;

        var ood = shop.outOfDiamondsPopup = ProgressPopup<OutOfDiamondsPopup>(root);
        ood.cost0300 = PopupText("Cost0300", ood.transform); ood.cost1000 = PopupText("Cost1000", ood.transform); ood.cost3000 = PopupText("Cost3000", ood.transform);
        PopupButton("Buy0300", ood.transform, ood.BuyDiamonds0300); PopupButton("Buy1000", ood.transform, ood.BuyDiamonds1000); PopupButton("Buy3000", ood.transform, ood.BuyDiamonds3000);
        ood.freeDiamondsButton = AddUI<GetFreeDiamondsButton>("FreeDiamonds", ood.transform);
        ood.freeDiamondsButton.avialableInText = PopupText("AvailableIn", ood.freeDiamondsButton.transform);
        ood.freeDiamondsButton.icon = UI("Icon", ood.freeDiamondsButton.transform);
        ood.freeDiamondsButton.gameObject.AddComponent<Button>().onClick.AddListener(ood.OnFreeDiamondsClicked);

        var level = shop.unlockLevelPopup = ProgressPopup<UnlockLevelPopup>(root);
        level.levelNameText = PopupText("LevelName", level.transform); level.costText = PopupText("Cost", level.transform);
        PopupButton("Buy", level.transform, level.OnBuyButtonClicked);

        var stars = shop.notEnoughStarsPopup = ProgressPopup<NotEnoughStarsPopup>(root);
        stars.worldNameText = PopupText("WorldName", stars.transform); stars.progressText = PopupText("Progress", stars.transform); stars.costText = PopupText("Cost", stars.transform);
        PopupButton("Buy", stars.transform, stars.OnBuyButtonClicked);

        var skip = shop.skipLevelUnlockWorldPopup = ProgressPopup<SkipLevelUnlockWorld>(root);
        skip.worldNameText = PopupText("WorldName", skip.transform);
        PopupButton("Buy", skip.transform, skip.OnBuyButtonClicked);

        var master = shop.unlockMasterMode = ProgressPopup<UnlockMasterModePopup>(root);
        master.costText = PopupText("Cost", master.transform, game.masterModeDiamondsCost.ToString());
        PopupButton("Unlock", master.transform, master.OnUnlockButtonClicked);

        game.hintPack = EngineHost.BuildPrefab("HintPack", r =>
        {
            r.AddComponent<RectTransform>();
            var h = r.AddComponent<HintItem>();
            h.shopName = "3 HINTS"; h.hintsCount = 3; h.shopDiamondsCost = 100;
        }).GetComponent<HintItem>();
    }

    /// <summary>Scene 1: the X-Mas maps panel beside the game-modes panel, its map buttons made from a CollectionMapButton prefab.</summary>
    public static XMassModeMapsPanel BuildXMassPanel(MainMenuGameModesPanel modes)
    {
        var p = modes.xmassModePanel = AddUI<XMassModeMapsPanel>("XMassModeMapsPanel", modes.transform.parent);
        p.modesPanel = modes;
        p.mapsRoot = UI("MapsRoot", p.transform).transform;
        p.mapButtonPrefab = EngineHost.BuildPrefab("XMassMapButton", r =>
        {
            r.AddComponent<RectTransform>();
            var b = r.AddComponent<CollectionMapButton>();
            b.button = r.AddComponent<Button>(); b.background = r.AddComponent<Image>();
            b.padlock = UI("Padlock", r.transform); b.starsRoot = UI("Stars", r.transform); b.mapNamePlate = UI("NamePlate", r.transform);
            b.mapNameText = AddUI<Text>("Name", b.mapNamePlate.transform);
            b.stars = Enumerable.Range(0, 3).Select(i => AddUI<Image>("Star" + i, b.starsRoot.transform)).ToArray();
            b.connections = new[] { "Top", "Right", "Bottom", "Left" }.Select(n => UI("Connection" + n, r.transform)).ToArray();
            b.starActive = Art("star_active"); b.starInactive = Art("star_inactive"); b.backgroundLocked = Art("map_locked");
            b.backgroundsUnlocked = new[] { Art("map_xmas") };
        }).GetComponent<CollectionMapButton>();
        PopupButton("Return", p.transform, p.OnReturnButtonClicked);
        p.gameObject.SetActive(false);
        return p;
    }

    /// <summary>Scene 1: MapsManager's master regions, one widget per mm_ level, in a scroller beside the classic one (shown by the master button).</summary>
    public static void BuildMasterRegions(MapsManager maps)
    {
        var scroller = maps.scrollerEndless = AddUI<Scroller>("MasterScroller", maps.scroller.transform.parent);
        scroller.easing = AnimationCurve.EaseInOut(0, 0, 1, 1);
        var region = AddUI<MapsRegion>("MasterRegion", scroller.transform);
        region.background = (RectTransform)UI("Background", region.transform).transform;
        region.mapsRoot = (RectTransform)UI("Maps", region.transform).transform;
        region.cloud = (RectTransform)UI("Cloud", region.transform).transform;
        region.connections = (RectTransform)UI("Connections", region.transform).transform;
        maps.regionsEndless = new[] { region };
        foreach (string name in Resources.LoadAll<TextAsset>("JSONLevels/").Select(t => t.name).Where(n => n.StartsWith("mm_")))
        {
            var w = AddUI<MapLevelWidget>(name, region.mapsRoot);
            w.gameObject.AddComponent<Button>().onClick.AddListener(w.OnButtonClicked);
            w.gameObject.AddComponent<EventTrigger>().triggers.Add(new EventTrigger.Entry { eventID = EventTriggerType.BeginDrag });
            w.image = w.gameObject.AddComponent<Image>();
            w.mapNumberText = PopupText("Number", w.transform, name.Substring(3).Replace('0', 'O'));
            w.wings = new[] { AddUI<Image>("WingL", w.transform), AddUI<Image>("WingR", w.transform) };
            w.stars = Enumerable.Range(0, 3).Select(i => AddUI<Image>("Star" + i, w.transform)).ToArray();
            w.theLock = UI("Lock", w.transform);
            w.lockedSprite = Art("map_locked"); w.starActive = Art("star_active"); w.wingActive = Art("wing_active");
            w.buttonBackgrounds = new[] { Art("map_master") };
            var steps = AddUI<Steps>(name, region.connections);
            UI("Step", steps.transform);
        }
        scroller.gameObject.SetActive(false);
    }
}
