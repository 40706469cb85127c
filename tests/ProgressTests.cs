// Jobs 8, 9 and 12: unlocking levels, worlds and master mode with diamonds, hints, the X-Mas and master maps.
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test starts the program on its own prefs file, with a set number of diamonds.
/// </summary>
public class ProgressTests
{
    static ShopManager Shop => ShopManager.self;

    // The program's start on prefs that hold the given diamonds.
    static void Start(int diamonds)
    {
        // A new temporary file keeps progress from one test out of the next.
        string prefs = Path.GetTempFileName();
        TestHost.Fresh(prefs);
        // The diamonds are set before the boot so the menus open with that balance.
        GameManager.SetDiamondsCount(diamonds);
        TestHost.BootToMainMenu(prefs);
    }

    [Fact]
    public void ALockedMapIsBoughtFromItsWidgetAndThenLoads()
    {
        Start(1000);
        var widget = MapsManager.self.regions[0].FindMapWidget("02");
        int cost = Shop.GetCostForLevel("02");
        widget.OnButtonClicked();
        Assert.True(Shop.unlockLevelPopup.gameObject.activeSelf);
        // The popup shows the same cost that GetCostForLevel returns, and buying subtracts it.
        Assert.Equal(cost.ToString(), Shop.unlockLevelPopup.costText.text);
        Shop.unlockLevelPopup.OnBuyButtonClicked();
        Assert.Equal(1000 - cost, GameManager.GetDiamondsCount());
        Assert.True(GameManager.IsLevelUnlocked("02"));
        Assert.False(Shop.unlockLevelPopup.gameObject.activeSelf);
        widget.OnButtonClicked();
        Play.WaitForLevel("02");
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void AWorldWallsPopupBuysTheWorld()
    {
        Start(600);
        var wall = MapsManager.self.regions[1].wall;
        Assert.True(wall.gameObject.activeSelf);
        TestHost.Tap("Wall");
        // No stars yet, out of the 6 the world needs.
        Assert.Equal("0/6", Shop.notEnoughStarsPopup.progressText.text);
        Shop.notEnoughStarsPopup.OnBuyButtonClicked();
        // Buying the world takes 500 of the 600 diamonds and unlocks its first level, 04.
        Assert.Equal(100, GameManager.GetDiamondsCount());
        Assert.True(GameManager.IsWorldUnlocked("World02") && GameManager.IsLevelUnlocked("04"));
        Assert.False(wall.gameObject.activeSelf);
    }

    [Fact]
    public void MasterModeIsBoughtAndItsButtonLeadsToTheMasterMaps()
    {
        Start(3100);
        TestHost.Tap("PlayButton");
        var modes = MenusManager.self.gameModesPanel;
        TestHost.Tap("Master");
        Assert.True(Shop.unlockMasterMode.gameObject.activeSelf);
        Shop.unlockMasterMode.OnUnlockButtonClicked();
        // Master mode takes 3000 of the 3100 diamonds.
        Assert.Equal(100, GameManager.GetDiamondsCount());
        Assert.True(GameManager.IsMasterModeUnlocked());
        Assert.False(modes.masterUnlockInfo.activeSelf);
        TestHost.Tap("Master");
        EngineHost.Run(1);
        Assert.False(modes.gameObject.activeSelf);
        Assert.True(MenusManager.self.mapWindow.gameObject.activeSelf);
        var widget = MapsManager.self.regionsEndless[0].FindMapWidget("mm_01");
        // Once unlocked, the master map's widget no longer shows the locked sprite.
        Assert.NotSame(widget.lockedSprite, widget.image.sprite);
        widget.OnButtonClicked();
        Play.WaitForLevel("mm_01");
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void AHintShowsTheSolutionAndWithNoneLeftTheHintPackIsOffered()
    {
        Start(1000);
        GameManager.UnlockLevel("03");
        MapsManager.self.regions[0].FindMapWidget("03").OnButtonClicked();
        Play.WaitForLevel("03");
        GameUI.self.OnSkipButtonClicked(); // the next world is locked: skipping buys it
        Shop.skipLevelUnlockWorldPopup.OnBuyButtonClicked();
        // Buying the locked next world takes 500 of the 1000 diamonds and loads 04.
        Assert.Equal(500, GameManager.GetDiamondsCount());
        Play.WaitForLevel("04");
        TestHost.Tap("Close", GameUI.self.hintAvialablePopup.transform); // the first map with a hint says so once
        Assert.False(GameUI.self.hintAvialablePopup.activeSelf);

        var hint = GameUI.self.hintWidget.GetComponent<Hint>();
        // One hint is available, and using it brings the count to 0.
        Assert.Equal("1", hint.countText.text);
        hint.OnHintButtonClicked();
        Assert.Equal(0, GameManager.GetHintsCount());
        Assert.True(LevelManager.self.hintContent.gameObject.activeSelf);
        Assert.False(hint.gameObject.activeSelf);

        TestHost.Tap("Close", LevelManager.self.hintContent); // closing the solution restarts the level
        // The restart makes a new hint widget, so the test waits until the old one is replaced.
        Assert.True(Host.StepUntil(() => GameUI.self.hintWidget != hint.gameObject));
        Play.WaitForLevel("04");
        // With no hints left, the button offers the hint pack instead of showing the solution.
        GameUI.self.hintWidget.GetComponent<Hint>().OnHintButtonClicked();
        Assert.False(LevelManager.self.hintContent.gameObject.activeSelf);
        Assert.True(Shop.buyItemPopup.gameObject.activeSelf);
        Shop.buyItemPopup.OnBuyItemClicked();
        Assert.Equal(500 - GameManager.self.hintPack.shopDiamondsCost, GameManager.GetDiamondsCount());
        Assert.Equal(GameManager.self.hintPack.hintsCount, GameManager.GetHintsCount());
        // The hints count is also stored in cloud services under the key shown.
        Assert.Equal(GameManager.self.hintPack.hintsCount, VoxelBusters.NativePlugins.NPBinding.CloudServices.GetLong("PHC"));
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void TheXMasPanelOpensAboveTenStarsAndItsMapsPlayOnClassicRules()
    {
        Start(0);
        // 3 + 3 + 3 + 1 stars make 10, which is not enough. Raising 04 to 2 stars makes 11 and
        // opens the panel.
        foreach (string map in new[] { "01", "02", "03" }) GameManager.SetLevelStarsRecord(map, 3);
        GameManager.SetLevelStarsRecord("04", 1);
        TestHost.Tap("PlayButton");
        var modes = MenusManager.self.gameModesPanel;
        Assert.True(modes.xmassUnlockInfo.activeSelf); // at 10 stars: locked, and the note says so
        TestHost.Tap("XMass");
        Assert.False(modes.xmassModePanel.gameObject.activeSelf);
        GameManager.SetLevelStarsRecord("04", 2);
        TestHost.Tap("XMass");
        Assert.True(modes.xmassModePanel.gameObject.activeSelf);
        Assert.False(modes.gameObject.activeSelf);

        var reported = VoxelBusters.NativePlugins.NPBinding.GameServices.reportedProgress;
        // Counts reports for the X-Mas achievement before the map is played, so exactly one new
        // report can be checked.
        int achievements = reported.Count(p => p.Key == "<ACHIEVEMENT_ID_XMASS>");
        TestHost.Tap("xms_01");
        Play.WaitForLevel("xms_01");
        // No game mode is set, so the map plays on classic rules.
        Assert.Null(GameManager.self.currentGameMode);
        for (int i = 0; i < Play.Handles.Length; i++) Play.Place(i);
        Assert.True(Host.StepUntil(() => GameUI.self.levelCompletedScreen.activeSelf, 20));
        Assert.True(GameManager.IsLevelFinished("xms_01"));
        Assert.Equal(achievements + 1, reported.Count(p => p.Key == "<ACHIEVEMENT_ID_XMASS>"));
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void TooFewDiamondsOpenTheOutOfDiamondsPopupAndUnlockNothing()
    {
        // 50 diamonds cover neither map 02 nor master mode. Both attempts open the out-of-diamonds
        // popup and leave the balance unchanged.
        Start(50);
        MapsManager.self.regions[0].FindMapWidget("02").OnButtonClicked();
        Shop.unlockLevelPopup.OnBuyButtonClicked();
        Assert.True(Shop.outOfDiamondsPopup.gameObject.activeSelf);
        Assert.False(GameManager.IsLevelUnlocked("02"));
        TestHost.Tap("PlayButton");
        TestHost.Tap("Master");
        Shop.unlockMasterMode.OnUnlockButtonClicked();
        Assert.True(Shop.outOfDiamondsPopup.gameObject.activeSelf);
        Assert.False(GameManager.IsMasterModeUnlocked());
        Assert.Equal(50, GameManager.GetDiamondsCount());
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void ALevelCostsMoreTheFurtherItLiesPastTheLastUnlockedOne()
    {
        Start(0);
        // With only 01 unlocked, the prices rise with distance: 100, 125, 175. The X-Mas and stars
        // maps cost a flat 100. Once 04 is unlocked, 05 drops to 100.
        Assert.Equal(new[] { 100, 125, 175, 100, 100 }, new[] { "02", "03", "05", "xms_02", "sm_01" }.Select(Shop.GetCostForLevel));
        GameManager.UnlockLevel("04");
        Assert.Equal(100, Shop.GetCostForLevel("05"));
    }

    [Fact]
    public void WorldsUnlockOnceTheStarsReachTheirRequirement()
    {
        Start(0);
        GameManager.SetLevelStarsRecord("01", 3);
        GameManager.SetLevelStarsRecord("02", 2);
        // 3 + 2 = 5 stars leave World02 locked. 6 stars unlock it together with 04.
        GameManager.self.UnlockValidWorlds();
        Assert.False(GameManager.IsWorldUnlocked("World02"));
        GameManager.SetLevelStarsRecord("02", 3);
        GameManager.self.UnlockValidWorlds();
        Assert.True(GameManager.IsWorldUnlocked("World02") && GameManager.IsLevelUnlocked("04"));
    }

    [Fact]
    public void FocusingAMasterMapScrollsTheMasterMaps()
    {
        Start(0);
        MapsManager maps = MapsManager.self;
        // The master scroller starts at -200. Focusing mm_01 brings its anchored y back to about
        // 0.
        maps.scrollerEndless.SetScroll(-200);
        maps.FocusOnMap("mm_01");
        Assert.Equal(0, ((RectTransform)maps.scrollerEndless.transform).anchoredPosition.y, 1);
    }
}
