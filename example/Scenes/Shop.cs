// ShopManager's shop (scene 0): the cutters and music shops with their ShopTable pages, TouchSwiper and UnlockButton,
// and the shop's items (the cutter and music item prefabs of GameManager's lists).
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static partial class Host
{
    /// <summary>A UI button (Image + Button) whose click calls the given handler, as the inspector's OnClick would.</summary>
    static GameObject ShopButton(string name, Transform parent, UnityAction click)
    {
        GameObject go = UI(name, parent, typeof(Image), typeof(Button));
        go.GetComponent<Button>().onClick.AddListener(click);
        return go;
    }

    /// <summary>The cutters (PrzecinakGeneric prefabs: a Spine skeleton and cut particles) sold in the shop, cheapest first.</summary>
    public static Przecinak[] BuildCutters() => new[] {
        Cutter("Cutter_Scissors", "Scissors", 0), Cutter("Cutter_Saw", "Saw", 300),
        Cutter("Cutter_Chicken", "Chicken", 500), Cutter("Cutter_Laser", "Laser", 1000) };

    /// <summary>The music items (one image and a track each); the one named "facebook" is unlocked by liking the page.</summary>
    public static MusicItem[] BuildMusicItems() => new[] {
        Music("Music_Theme", "Theme", 0), Music("Music_Gift", "Chill", 400),
        Music("Music_Facebook", "Facebook", 600), Music("Music_Disco", "Disco", 800) };

    static Przecinak Cutter(string name, string shopName, int cost) => EngineHost.BuildPrefab(name, root =>
    {
        root.AddComponent<RectTransform>();
        var c = root.AddComponent<PrzecinakGeneric>();
        c.shopName = shopName; c.shopDiamondsCost = cost; c.shopID = "ITEM_" + name.ToUpper();
        c.animationName = "cut";
        c.skelAnimation = UI("Skeleton", root.transform, typeof(Spine.Unity.SkeletonAnimation), typeof(MeshRenderer)).GetComponent<Spine.Unity.SkeletonAnimation>();
        c.particles = Add<ParticleSystem>("Particles", root.transform);
        c.particles.gameObject.SetActive(false);
    }).GetComponent<Przecinak>();

    static MusicItem Music(string name, string shopName, int cost) => EngineHost.BuildPrefab(name, root =>
    {
        root.AddComponent<RectTransform>();
        var m = root.AddComponent<MusicItem>();
        m.shopName = shopName; m.shopDiamondsCost = cost; m.shopID = "ITEM_" + name.ToUpper();
        m.trackID = name; m.clip = Clip(name, 60);
        m.images = new[] { AddUI<Image>("Cover", root.transform) };
        m.images[0].sprite = Art(name);
    }).GetComponent<MusicItem>();

    /// <summary>The shop under ShopManager: the shops canvas (closed until Open) and the popups canvas.</summary>
    static void BuildShop(ShopManager sm)
    {
        sm.buttonActive = Art("shop_tab_active"); sm.buttonInactive = Art("shop_tab");
        sm.shopCanvas = AddUI<Canvas>("ShopCanvas", sm.transform);
        sm.popupsCanvas = AddUI<Canvas>("PopupsCanvas", sm.transform);
        sm.shopsRoot = UI("Shops", sm.shopCanvas.transform);
        Transform tabs = UI("Tabs", sm.shopsRoot.transform).transform;
        sm.buttonCutters = ShopButton("Cutters", tabs, sm.OnCuttersButtonClicked).GetComponent<Image>();
        sm.buttonMusic = ShopButton("Music", tabs, sm.OnMusicButtonClicked).GetComponent<Image>();
        sm.buttonImageEffects = ShopButton("ImageEffects", tabs, sm.OnImageEffectsButtonClicked).GetComponent<Image>();
        ShopButton("Return", tabs, sm.OnReturnButtonClicked);
        ShopButton("Diamonds", tabs, sm.OpenDiamondsShop);
        ShopTable table = EngineHost.BuildPrefab("ShopTable", r => { r.AddComponent<RectTransform>(); r.AddComponent<ShopTable>(); }).GetComponent<ShopTable>();

        ShopCutters c = sm.shopCutters = ShopPage<ShopCutters>(sm, sm.OnBuyAllCuttersButtonClicked, out var name, out var ind, out var all, out var sw);
        (c.currentItemNameText, c.currentIndicator, c.buyAllButton, c.swiper, c.tablesRoot, c.shopTablePrefab) = (name, ind, all, sw, (RectTransform)sw.transform, table);
        ShopButton("Item", c.transform, c.OnItemClicked);
        ShopMusic m = sm.shopMusic = ShopPage<ShopMusic>(sm, sm.OnBuyAllMusicButtonClicked, out name, out ind, out all, out sw);
        (m.currentItemNameText, m.currentIndicator, m.buyAllButton, m.swiper, m.tablesRoot, m.shopTablePrefab) = (name, ind, all, sw, (RectTransform)sw.transform, table);
        ShopButton("Item", m.transform, m.OnIntemClicked);
        sm.shopImageEffects = AddUI<ShopImageEffects>("ShopImageEffects", sm.shopsRoot.transform);
        sm.shopsRoot.SetActive(false);

    }

    // A shop page (closed): item name, indicator, buy-all button, the tables root paged by its TouchSwiper, and the
    // UnlockButton with its four states.
    static T ShopPage<T>(ShopManager sm, UnityAction buyAll, out Text name, out ShopCurrentItemIndicator ind, out GameObject all, out TouchSwiper swiper) where T : Shop
    {
        T shop = AddUI<T>(typeof(T).Name, sm.shopsRoot.transform);
        name = AddUI<Text>("ItemName", shop.transform);
        ind = Indicator(shop.transform);
        all = ShopButton("BuyAll", shop.transform, buyAll);
        swiper = AddUI<TouchSwiper>("Tables", shop.transform);
        var ub = shop.unlockButton = AddUI<UnlockButton>("UnlockButton", shop.transform);
        ub.gameObject.AddComponent<Image>();
        ub.gameObject.AddComponent<Button>().onClick.AddListener(ub.OnClicked);
        ub.stateSelected = UI("Selected", ub.transform);
        ub.stateUnlocked = UI("Unlocked", ub.transform);
        ub.stateUnlockNow = UI("UnlockNow", ub.transform);
        ub.stateUnlockNowFacebook = UI("UnlockFacebook", ub.transform);
        ub.costText = AddUI<Text>("Cost", ub.stateUnlockNow.transform);
        shop.gameObject.SetActive(false);
        return shop;
    }

    // The "n/N" indicator with its seven dots (three each side of the current one).
    static ShopCurrentItemIndicator Indicator(Transform parent)
    {
        var ind = AddUI<ShopCurrentItemIndicator>("Indicator", parent);
        ind.dotBig = ScriptableObject.CreateInstance<SVGImporter.SVGAsset>();
        ind.dotSmall = ScriptableObject.CreateInstance<SVGImporter.SVGAsset>();
        ind.dotsRoot = UI("Dots", ind.transform).transform;
        for (int i = 0; i < 7; i++) AddUI<SVGImporter.SVGImage>("Dot" + i, ind.dotsRoot);
        ind.currentValueText = AddUI<Text>("Value", ind.transform);
        return ind;
    }
}
