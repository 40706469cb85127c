// Jobs 1 and 2: the start (scene 0 to the main menu) and the main menu with its game-modes panel and the back key.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class StartTests
{
    /// <summary>
    /// The key is held for one step and released for the next, so code reading it on either frame
    /// sees one press.
    /// </summary>
    static void Press(KeyCode key) { Input.SetKey(key, true); EngineHost.Step(); Input.SetKey(key, false); EngineHost.Step(); }

    /// <summary>
    /// Logged records every log message while run executes, and the finally unsubscribes even if
    /// run throws.
    /// </summary>
    static List<string> Logged(System.Action run)
    {
        var log = new List<string>();
        Application.LogCallback add = (text, trace, type) => log.Add(text);
        Application.logMessageReceived += add;
        try { run(); } finally { Application.logMessageReceived -= add; }
        return log;
    }

    [Fact]
    public void TheStartInitialisesTheProgressOnTheFirstRunAndCountsEveryRun()
    {
        // A new temporary file gives prefs with no earlier run.
        string prefs = Path.GetTempFileName();
        var log = Logged(() => TestHost.BootToMainMenu(prefs));
        Assert.Empty(EngineHost.Exceptions);
        Assert.Contains("FIRST GAME RUN INITIALIZATION", log);
        Assert.DoesNotContain(log, l => l.Contains("EXCEPTION DURING MANAGER INITIALIZATION"));
        Assert.Equal(Application.version, PlayerPrefs.GetString("APP_VERSION"));
        // A first run stores the app version and unlocks World01 and the first map of each mode.
        // World02 stays locked.
        foreach (string key in new[] { "WORLD_UNLOCKED_World01", "LEVEL_UNLOCKED_01", "LEVEL_UNLOCKED_sm_00", "LEVEL_UNLOCKED_mm_01", "LEVEL_UNLOCKED_xms_01" })
            Assert.Equal(1, PlayerPrefs.GetInt(key));
        Assert.Equal(0, PlayerPrefs.GetInt("WORLD_UNLOCKED_World02"));
        GameManager gm = GameManager.self;
        // The first cutter and first music item start unlocked and selected, the second cutter
        // locked, one hint given and the first track playing.
        foreach (PurchaseableItem item in new PurchaseableItem[] { gm.przecinaki[0], gm.musicItems[0] })
            Assert.True(GameManager.IsItemUnlocked(item.shopID) && GameManager.IsItemSelected(item.shopID));
        Assert.False(GameManager.IsItemUnlocked(gm.przecinaki[1].shopID));
        Assert.Equal(1, GameManager.GetHintsCount());
        Assert.True(SoundManager.self.musicSource.isPlaying);
        Assert.Same(gm.musicItems[0].clip, SoundManager.self.musicSource.clip);

        // the next run on the same prefs: one launch more, no starter pack again
        int launches = PlayerPrefs.GetInt("GAME_STAT_LAUNCH_COUNT");
        // Hints are set to 0 before the second boot, so a 0 after it shows the starter pack is not
        // given again. The launch count rises by one, and the log reports the new count.
        GameManager.SetHintsCount(0);
        log = Logged(() => TestHost.BootToMainMenu(prefs));
        Assert.Contains("Game launched " + (launches + 1) + " times", log);
        Assert.Equal(launches + 1, PlayerPrefs.GetInt("GAME_STAT_LAUNCH_COUNT"));
        Assert.Equal(0, GameManager.GetHintsCount());
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void TheMainMenuOpensTheGameModesAndTheMapsAndTheBackKeyClosesTheNewestWindow()
    {
        TestHost.BootToMainMenu();
        MenusManager mm = MenusManager.self;
        MainMenuGameModesPanel modes = mm.gameModesPanel;
        TestHost.Tap("PlayButton");
        Assert.True(modes.gameObject.activeSelf);
        // PlayButton opens the modes panel and sets the "new" flag in prefs. A fresh game shows
        // zero progress and both unlock infos.
        Assert.Equal(1, PlayerPrefs.GetInt("UP1_GAME_MODES_BUTTON_NEW"));
        Assert.Equal(new[] { "O/5", "BEST: O", "O/6", "" }, new[] { modes.classicModeMapsFinished.text, modes.endlessModeMapsFinished.text, modes.starsModeMapsFinished.text, modes.xmassModeMapsFinished.text });
        Assert.True(modes.masterUnlockInfo.activeSelf && modes.xmassUnlockInfo.activeSelf);
        TestHost.Tap("Return", modes);
        Assert.False(modes.gameObject.activeSelf);

        TestHost.Tap("PlayButton");
        // Classic opens the map window with home shown and the menu slid in. HomeButton slides it
        // out and shows settings instead of home.
        TestHost.Tap("Classic");
        EngineHost.Run(1);
        Assert.True(mm.mapWindow.gameObject.activeSelf && mm.home.activeSelf && !mm.settings.activeSelf && !modes.gameObject.activeSelf);
        Assert.Equal((Vector2)mm.targetMainMenuPosition_In, mm.mainMenu.anchoredPosition);
        TestHost.Tap("HomeButton");
        EngineHost.Run(1);
        Assert.True(mm.settings.activeSelf && !mm.home.activeSelf);
        Assert.Equal((Vector2)mm.targetMainMenuPosition_Out, mm.mainMenu.anchoredPosition);

        // back key: the newest open window closes first (the menu's settings too); with none open the app goes to the background
        TestHost.Tap("SettingsButton");
        GameObject settings = mm.settings.GetComponentInChildren<SettingsPanel>().gameObject;
        // Escape closes settings first. Rate, opened after no-ads, closes before it. With nothing
        // left open, Escape logs the Android moveTaskToBack call.
        Press(KeyCode.Escape);
        Assert.False(settings.activeSelf);
        mm.OnNoAdsButtonClicked();
        ShopManager.ShowPopup_RateThisApp();
        GameObject noAds = ShopManager.self.noAdsPopup.gameObject, rate = ShopManager.self.rateThisAppPopup.gameObject;
        Assert.True(noAds.activeSelf && rate.activeSelf);
        Press(KeyCode.Escape);
        Assert.True(noAds.activeSelf && !rate.activeSelf);
        Press(KeyCode.Escape);
        Assert.False(noAds.activeSelf);
        Assert.Contains("Android call: moveTaskToBack", Logged(() => Press(KeyCode.Escape)));
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void TheGameModesLabelsShowTheProgress()
    {
        TestHost.BootToMainMenu();
        // Two finished classic maps give "2/5" and the endless best shows 12. Only sm_00's 2 stars
        // count in stars mode. Three stars on four classic maps must hide the xmas unlock info.
        GameManager.SetLevelFinished("01");
        GameManager.SetLevelFinished("02");
        GameManager.SetEndlessModeTopBlocks(12);
        GameManager.SetLevelStarsRecord("sm_00", 2);
        GameManager.SetLevelStarsRecord("sm_01", 3); // locked: not counted
        foreach (string map in new[] { "01", "02", "03", "04" }) GameManager.SetLevelStarsRecord(map, 3);
        TestHost.Tap("GameModesButton");
        MainMenuGameModesPanel modes = MenusManager.self.gameModesPanel;
        Assert.Equal(new[] { "2/5", "BEST: 12", "2/6", "O/1" }, new[] { modes.classicModeMapsFinished.text, modes.endlessModeMapsFinished.text, modes.starsModeMapsFinished.text, modes.xmassModeMapsFinished.text });
        Assert.False(modes.xmassUnlockInfo.activeSelf);
    }

    [Fact]
    public void TheGameModesPanelWritesMinutesAndSecondsUnderACommaCulture()
    {
        TestHost.BootToMainMenu();
        MainMenuGameModesPanel modes = MenusManager.self.gameModesPanel;
        CultureInfo culture = CultureInfo.CurrentCulture;
        // German culture uses a comma as decimal separator, so these checks show the strings stay
        // the same. 90 seconds reads as 1 minute and 30 seconds.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            Assert.Equal("1m 3Os", modes.GetTimeString(90));
            Assert.Equal("42:5O", modes.GetTimeString(42.5f));
        }
        finally { CultureInfo.CurrentCulture = culture; }
    }

    [Fact]
    public void ALevelsMapButtonShowsTheMapsAtOnceEvenOverASlide()
    {
        Play.LoadMap("01");
        // Going to the map from a level must show the maps at once with the menu slid in.
        GameUI.findSelf.GoToMap();
        Assert.True(Host.StepUntil(() => GameManager.IsMainMenuLoaded() && MenusManager.findSelf != null, 10));
        EngineHost.Run(1);
        MenusManager mm = MenusManager.findSelf;
        Assert.True(mm.mapWindow.gameObject.activeSelf && mm.home.activeSelf);
        Assert.Equal((Vector2)mm.targetMainMenuPosition_In, mm.mainMenu.anchoredPosition);
        TestHost.Tap("HomeButton");
        // SlideToMapInstant is called while the home slide is running. Both menu and maps must
        // still end at their in-positions.
        mm.SlideToMapInstant(); // as MainMenu.OnEnable does while the home slide runs
        EngineHost.Run(1);
        Assert.Equal((Vector2)mm.targetMainMenuPosition_In, mm.mainMenu.anchoredPosition);
        Assert.Equal((Vector2)mm.targetMapsPosition_In, mm.maps.anchoredPosition);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void AButtonShownAgainClicksOnceAndATimedButtonHiddenDuringItsWaitWorksAgain()
    {
        TestHost.BootToMainMenu();
        Transform menu = MenusManager.self.mainMenu;
        GameObject animated = Host.Btn("Animated", menu, () => { });
        animated.AddComponent<ButtonClickAnimations>();
        // The button is turned off and on four times, then one pointer-down must leave exactly one
        // click sound on cooldown. The sounds come from the private sounds field by reflection,
        // and seed 3 fixes the random sound choice.
        for (int i = 0; i < 4; i++) { animated.SetActive(false); animated.SetActive(true); }
        var sounds = (Dictionary<string, SoundEntry>)typeof(SoundManager).GetField("sounds", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(SoundManager.self);
        Random.InitState(3);
        animated.GetComponent<EventTrigger>().OnPointerDown(new PointerEventData(EventSystem.current));
        Assert.Single(sounds, s => s.Key.StartsWith("01_click") && s.Value.isOnCooldown);

        int clicks = 0;
        ButtonTimedDisabler timed = null;
        // The lambda captures the variable timed, so assigning it on the next line is enough for
        // the click to reach the disabler.
        GameObject button = Host.Btn("Timed", menu, () => timed.OnButtonClick());
        timed = button.AddComponent<ButtonTimedDisabler>();
        timed.onClickEvent = new UnityEvent();
        timed.onClickEvent.AddListener(() => clicks++);
        TestHost.Tap("Timed");
        TestHost.Tap("Timed");
        // The second tap falls inside the wait and is ignored. Hiding the button for timeOut + 1
        // and showing it again lets the next tap count.
        Assert.Equal(1, clicks);
        button.SetActive(false);
        EngineHost.Run(timed.timeOut + 1);
        button.SetActive(true);
        TestHost.Tap("Timed");
        Assert.Equal(2, clicks);
    }

    [Fact]
    public void AnimationsMoveByTheirAnchorsStopWhenToldAndFadeAgainWhenShownAgain()
    {
        TestHost.BootToMainMenu();
        Transform menu = MenusManager.self.mainMenu;
        GameObject moved = Host.UI("Moved", menu);
        moved.SetActive(false);
        var rt = (RectTransform)moved.transform;
        // Anchors at zero make anchoredPosition plain offsets. After 1.5 time units the
        // non-looping move must have gone from (10, 20) to (10, 220), which is 200 up.
        rt.anchorMin = rt.anchorMax = Vector2.zero;
        rt.anchoredPosition = new Vector2(10, 20);
        var move = moved.AddComponent<AnimationTranslate>();
        move.loop = false;
        moved.SetActive(true);
        EngineHost.Run(1.5f);
        Assert.Equal(new Vector2(10, 220), rt.anchoredPosition);
        move.Play();
        EngineHost.Run(0.3f);
        // Stopping 0.3 into a replay must freeze the position for the following second.
        move.Stop();
        Vector2 stopped = rt.anchoredPosition;
        EngineHost.Run(1);
        Assert.Equal(stopped, rt.anchoredPosition);

        GameObject faded = Host.UI("Faded", menu, typeof(Image));
        faded.SetActive(false);
        var fade = faded.AddComponent<AnimationFade>();
        fade.img = faded.GetComponent<Image>();
        fade.loop = false;
        // With duration 1 the fade reaches clear by 1.5. Showing it again restarts it, so half a
        // second later alpha lies between 0.3 and 0.7.
        fade.duration = 1;
        faded.SetActive(true);
        EngineHost.Run(1.5f);
        Assert.Equal(Color.clear, fade.img.color);
        faded.SetActive(false);
        faded.SetActive(true);
        EngineHost.Run(0.5f);
        Assert.InRange(fade.img.color.a, 0.3f, 0.7f);
    }
}
