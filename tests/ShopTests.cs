// The shop (job 14): ShopManager's cutters and music pages, paged by swipes, bought with diamonds and used in play.
using System.Linq;
using UnityEngine;
using Xunit;

public class ShopTests
{
    // A finger swiping horizontally over the shop (TouchesManager hands it to the page's TouchSwiper).
    static void Swipe(float fromX, float toX)
    {
        // Each phase gets its own step so the swiper sees both a Began and an Ended touch. Going
        // from x 900 to 300 swipes left, and the checks below show it moves one page forward.
        // Clearing the touches and running half a second lets the page slide finish.
        Input.SetTouches(new Touch { fingerId = 0, position = new Vector2(fromX, 900), phase = TouchPhase.Began });
        EngineHost.Step();
        Input.SetTouches(new Touch { fingerId = 0, position = new Vector2(toX, 900), phase = TouchPhase.Ended });
        EngineHost.Step();
        Input.SetTouches();
        EngineHost.Run(0.5f);
    }

    [Fact]
    public void ACutterAndAMusicItemAreBoughtWithDiamondsSelectedAndUsedInPlay()
    {
        TestHost.BootToMainMenu();
        ShopManager shop = ShopManager.self;
        GameManager gm = GameManager.findSelf;
        PersistentManager<MainMenu>.findSelf.OnShopButtonClicked();
        ShopCutters cutters = shop.shopCutters;
        Assert.True(cutters.gameObject.activeInHierarchy);
        Assert.False(shop.shopMusic.gameObject.activeSelf);
        // The shop opens on the cutters page with one table per cutter, and the first cutter
        // already shows as selected.
        Assert.Equal(gm.przecinaki.Count, cutters.tablesRoot.GetComponentsInChildren<ShopTable>().Length);
        Assert.True(cutters.unlockButton.stateSelected.activeSelf);

        // After one swipe the second cutter's name and cost show. Buying it without enough
        // diamonds opens the out-of-diamonds popup and unlocks nothing.
        Swipe(900, 300);
        Przecinak saw = gm.przecinaki[1];
        Assert.Equal(saw.shopName, cutters.currentItemNameText.text);
        Assert.Equal(saw.shopDiamondsCost.ToString(), cutters.unlockButton.costText.text);
        Assert.True(cutters.unlockButton.stateUnlockNow.activeSelf);
        cutters.unlockButton.OnClicked();
        shop.buyItemPopup.OnBuyItemClicked();
        Assert.True(shop.outOfDiamondsPopup.gameObject.activeSelf);
        Assert.False(GameManager.IsItemUnlocked(saw.shopID));

        GameManager.AddDiamonds(1000);
        cutters.unlockButton.OnClicked();
        shop.buyItemPopup.OnBuyItemClicked();
        // With 1000 diamonds its cost is taken and the saw becomes unlocked and selected. The
        // first cutter is deselected, since only one cutter stays selected.
        Assert.Equal(1000 - saw.shopDiamondsCost, GameManager.GetDiamondsCount());
        Assert.True(GameManager.IsItemUnlocked(saw.shopID) && GameManager.IsItemSelected(saw.shopID));
        Assert.False(GameManager.IsItemSelected(gm.przecinaki[0].shopID));
        Assert.True(cutters.unlockButton.stateSelected.activeSelf);

        shop.OnMusicButtonClicked();
        ShopMusic music = shop.shopMusic;
        Assert.False(cutters.gameObject.activeSelf);
        Swipe(900, 300);
        MusicItem track = gm.musicItems[1];
        Assert.Equal(track.shopName, music.currentItemNameText.text);
        // Swiping the music page also loads that track into the preview source.
        Assert.Same(track.clip, SoundManager.self.musicPreviewSource.clip);
        music.unlockButton.OnClicked();
        shop.buyItemPopup.OnBuyItemClicked();
        // The remaining diamonds equal 1000 minus both item costs.
        Assert.Equal(1000 - saw.shopDiamondsCost - track.shopDiamondsCost, GameManager.GetDiamondsCount());
        Assert.True(GameManager.IsItemUnlocked(track.shopID) && GameManager.IsItemSelected(track.shopID));
        shop.OnReturnButtonClicked();
        Assert.False(shop.shopsRoot.activeSelf);

        GameManager.UnlockLevel("01");
        Play.OpenMap("01");
        // In play the bought track is the music clip. The spawned cutter carries the "(Clone)"
        // suffix Unity gives instantiated objects, so it must come from the selected saw.
        Assert.Same(track.clip, SoundManager.self.musicSource.clip);
        Play.Drag(0);
        Play.Mouse(540, 1200, false, 0.1f);
        for (int i = 0; i < 2; i++) { Play.Mouse(100, 300, true); Play.Mouse(100, 300, false); }
        Assert.Equal(saw.name + "(Clone)", Object.FindObjectOfType<Przecinak>().name);
    }

    [Fact]
    public void TheSwiperShownAgainKeepsItsPageAndTheShopOpenedAgainStartsAtTheFirst()
    {
        TestHost.BootToMainMenu();
        string[] names = GameManager.findSelf.przecinaki.Select(c => c.shopName).ToArray();
        PersistentManager<MainMenu>.findSelf.OnShopButtonClicked();
        ShopCutters cutters = ShopManager.self.shopCutters;
        Swipe(900, 300);
        // Hiding and showing the swiper between swipes must keep its page. The second swipe then
        // reaches the third cutter at −2 page widths.
        cutters.swiper.gameObject.SetActive(false);
        cutters.swiper.gameObject.SetActive(true);
        Swipe(900, 300);
        Assert.Equal(names[2], cutters.currentItemNameText.text);
        Assert.Equal(-2 * cutters.swiper.pageWidth, cutters.tablesRoot.anchoredPosition.x, 1);

        // Closing and reopening the shop starts again at the first cutter. One swipe then lands on
        // the second at −1 page width.
        ShopManager.self.OnReturnButtonClicked();
        PersistentManager<MainMenu>.findSelf.OnShopButtonClicked();
        Assert.Equal(names[0], cutters.currentItemNameText.text);
        Swipe(900, 300);
        Assert.Equal(names[1], cutters.currentItemNameText.text);
        Assert.Equal(-cutters.swiper.pageWidth, cutters.tablesRoot.anchoredPosition.x, 1);
    }
}
