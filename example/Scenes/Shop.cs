// ShopManager's shop (scene 0): the tabs, the cutters and music pages with their ShopTable pages, TouchSwiper and
// UnlockButton, and the buy-item popup, filled into the shop objects scene 0's builder makes.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static partial class Host
{
    /// <summary>Adds a Button to a UI object, its click wired to the handler as the inspector's OnClick would be.</summary>
    static GameObject Tap(GameObject go, UnityAction click)
    {
        Button button = go.GetComponent<Button>(); // Unity's null check, not ??: a missing component may come back as a fake null
        (button != null ? button : go.AddComponent<Button>()).onClick.AddListener(click);
        return go;
    }

    /// <summary>The shop's tabs and pages (tab and return buttons, each page's widgets, tables and unlock button) and the
    /// buy-item popup (the item shown at its anchor while the tabs hide).</summary>
    static void BuildShopPages(ShopManager sm)
    {
        // Tab buttons are wired as tap handlers on the images BuildShop made, so BuildShop must
        // run before this.
        Tap(sm.buttonCutters.gameObject, sm.OnCuttersButtonClicked);
        Tap(sm.buttonMusic.gameObject, sm.OnMusicButtonClicked);
        Tap(sm.buttonImageEffects.gameObject, sm.OnImageEffectsButtonClicked);
        Tap(UI("Return", sm.shopsRoot.transform), sm.OnReturnButtonClicked);
        Tap(UI("Diamonds", sm.shopsRoot.transform), sm.OpenDiamondsShop);
        // One ShopTable prefab is built here and shared by both pages as their shopTablePrefab.
        ShopTable table = EngineHost.BuildPrefab("ShopTable", r => { r.AddComponent<RectTransform>(); r.AddComponent<ShopTable>(); }).GetComponent<ShopTable>();

        ShopCutters c = sm.shopCutters;
        // The tables root is the swiper's own transform. The cast relies on AddUI giving it a
        // RectTransform.
        ShopPage(c, c.OnItemClicked, out c.currentItemNameText, out c.currentIndicator, out c.swiper);
        (c.tablesRoot, c.shopTablePrefab) = ((RectTransform)c.swiper.transform, table);
        Tap(c.buyAllButton, sm.OnBuyAllCuttersButtonClicked);
        ShopMusic m = sm.shopMusic;
        ShopPage(m, m.OnIntemClicked, out m.currentItemNameText, out m.currentIndicator, out m.swiper);
        (m.tablesRoot, m.shopTablePrefab) = ((RectTransform)m.swiper.transform, table);
        Tap(m.buyAllButton, sm.OnBuyAllMusicButtonClicked);

        BuyItemPopup buy = sm.buyItemPopup;
        // This is the Tabs object, the parent of the cutters button. It holds only while that
        // button stays a direct child of Tabs.
        buy.sharedWidgets = sm.buttonCutters.transform.parent.gameObject;
        buy.itemAnchor = (RectTransform)UI("ItemAnchor", buy.transform).transform;
        Tap(UI("Buy", buy.transform), buy.OnBuyItemClicked);
        Tap(UI("Close", buy.transform), buy.Close);
    }

    // A page's item name, "n/N" indicator (seven dots), showcase button, tables root paged by its TouchSwiper, and the
    // UnlockButton with its four states.
    static void ShopPage(Shop shop, UnityAction itemClicked, out Text name, out ShopCurrentItemIndicator ind, out TouchSwiper swiper)
    {
        name = AddUI<Text>("ItemName", shop.transform);
        ind = AddUI<ShopCurrentItemIndicator>("Indicator", shop.transform);
        ind.dotBig = ScriptableObject.CreateInstance<SVGImporter.SVGAsset>();
        ind.dotSmall = ScriptableObject.CreateInstance<SVGImporter.SVGAsset>();
        ind.dotsRoot = UI("Dots", ind.transform).transform;
        // Seven dot images, named Dot0 to Dot6, under the dots root.
        for (int i = 0; i < 7; i++) AddUI<SVGImporter.SVGImage>("Dot" + i, ind.dotsRoot);
        ind.currentValueText = AddUI<Text>("Value", ind.transform);
        swiper = AddUI<TouchSwiper>("Tables", shop.transform);
        Tap(UI("Showcase", shop.transform), itemClicked);
        // The button is wired to its own OnClicked. The four state objects follow as its children.
        var ub = shop.unlockButton = AddUI<UnlockButton>("UnlockButton", shop.transform);
        Tap(ub.gameObject, ub.OnClicked);
        ub.stateSelected = UI("Selected", ub.transform);
        ub.stateUnlocked = UI("Unlocked", ub.transform);
        ub.stateUnlockNow = UI("UnlockNow", ub.transform);
        ub.stateUnlockNowFacebook = UI("UnlockFacebook", ub.transform);
        // The cost text is parented to the UnlockNow state object, not to the button root.
        ub.costText = AddUI<Text>("Cost", ub.stateUnlockNow.transform);
    }
}
