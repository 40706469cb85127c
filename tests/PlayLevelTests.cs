// Playing a classic level (jobs 3-7) and the rules it rests on. Play holds the player's steps, for other tests to reuse.
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

/// <summary>A player's steps in scene "LevelLoader": load a map from the menu, drag a handle, tap, cut, land.</summary>
public static class Play
{
    /// <summary>Boots to the main menu and opens the map (OpenMap).</summary>
    public static void LoadMap(string map = "01")
    {
        // Each call restarts from the main menu, so a test begins with no level loaded.
        TestHost.BootToMainMenu();
        OpenMap(map);
    }

    /// <summary>Taps Play, then Classic in the game-modes panel, then the map's widget (MapLevelWidget); waits for the level.</summary>
    public static void OpenMap(string map)
    {
        TestHost.Tap("PlayButton");
        TestHost.Tap("Classic");
        // Half a second lets the maps panel open before its map button is tapped.
        EngineHost.Run(0.5f);
        // The button is searched for under MapsManager.self, by the map's name.
        TestHost.Tap(map, MapsManager.self);
        WaitForLevel(map);
    }

    public static void WaitForLevel(string map)
    {
        // Waits until the scene is LevelLoader, the requested map is the loaded one and the bar
        // has handles. Half a second more then lets the level settle.
        Assert.True(Host.StepUntil(() => Host.ActiveScene == "LevelLoader" && LevelManager.findSelf.loadedLevel == map && Handles.Length > 0));
        EngineHost.Run(0.5f);
    }

    /// <summary>
    /// Inactive handles are included, so an index keeps naming the same block even while that
    /// block's handle is hidden.
    /// </summary>
    public static ObjectUIHandle[] Handles => GameUI.findSelf.objectsBar.objectsRoot.GetComponentsInChildren<ObjectUIHandle>(true);
    public static Stand Stand => Object.FindObjectOfType<Stand>();
    /// <summary>
    /// Null while no block is being held or hangs uncut. The tests use this to tell that a cut
    /// happened.
    /// </summary>
    public static DragableObject Current => PersistentManager<PlayerController>.findSelf.GetCurrentDragableObject();

    /// <summary>
    /// Leaving pressed null moves the pointer without changing the button. Every call also advances
    /// the given game time, so the game reads the new input in its frames.
    /// </summary>
    public static void Mouse(float x, float y, bool? pressed = null, float seconds = 0.05f)
    {
        Input.mousePosition = new Vector3(x, y);
        if (pressed.HasValue) Input.SetKey(KeyCode.Mouse0, pressed.Value);
        EngineHost.Run(seconds);
    }

    /// <summary>Presses the bar, drags down and lets UIOnDragInstantiate.OnBeginDrag create handle i's block; it follows the touch.</summary>
    public static DragableObject Drag(int i)
    {
        // Presses over the bar near the bottom of the screen and moves up before the drag begins.
        Mouse(540, 1800, true);
        Mouse(540, 1600);
        // OnBeginDrag is called directly with a fresh event. The block is created here, and the
        // move to y 1200 then hangs it in the scene.
        Handles[i].dragInstantiate.OnBeginDrag(new PointerEventData(EventSystem.current));
        Mouse(540, 1200);
        return Current;
    }

    /// <summary>Lets go of the block, then taps twice elsewhere: TouchesManager's double tap makes RopeCutter cut the chain.</summary>
    public static void ReleaseAndCut()
    {
        // Lets go where Drag left the block, then taps twice at (100, 300), away from it.
        Mouse(540, 1200, false, 0.1f);
        for (int i = 0; i < 2; i++) { Mouse(100, 300, true); Mouse(100, 300, false); }
        EngineHost.Run(0.3f);
    }

    public static void Press(KeyCode key)
    {
        Input.SetKey(key, true);
        // The key is held for 0.05 seconds, then released, with 0.3 seconds after that for the
        // game to react.
        EngineHost.Run(0.05f);
        Input.SetKey(key, false);
        EngineHost.Run(0.3f);
    }

    /// <summary>What the physics would deliver when a falling block lands on the stand.</summary>
    public static void Land(DragableObject block)
    {
        EngineHost.Collide(block.GetComponent<Collider2D>(), Stand.GetComponent<Collider2D>());
        // Half a second lets the game confirm the landing.
        EngineHost.Run(0.5f);
    }

    /// <summary>
    /// holdSeconds is game time between the drag and the release. A slower placement adds to the
    /// level's time.
    /// </summary>
    public static DragableObject Place(int i, float holdSeconds = 0)
    {
        DragableObject block = Drag(i);
        EngineHost.Run(holdSeconds);
        ReleaseAndCut();
        Land(block);
        return block;
    }
}

/// <summary>
/// Plays level 01 and the levels after it through the steps in Play.
/// </summary>
public class PlayLevelTests
{
    [Fact]
    public void AMapButtonLoadsTheLevelWithItsHandlesStandsAndHint()
    {
        Play.LoadMap("01");
        var level = LevelManager.findSelf.jsonlevels.Find(l => l.name == "01");
        // The bar holds one handle for each draggable entry in the level's JSON, and every handle
        // has a block to spawn.
        Assert.Equal(level.dragableObjectEntries.Count, Play.Handles.Length);
        Assert.All(Play.Handles, h => Assert.NotNull(h.dragInstantiate.objectToSpawn));
        // The stands sit where the JSON places them, compared in the order they are found.
        Assert.Equal(level.standEntries.Select(e => (Vector2)e.position), Object.FindObjectsOfType<Stand>().Select(s => (Vector2)s.transform.position));
        HintContent hint = LevelManager.findSelf.hintContent;
        Assert.False(hint.gameObject.activeSelf);
        // The hint is hidden at first and holds one item for each draggable entry.
        Assert.Equal(level.dragableObjectEntries.Count, hint.itemsContainer.childCount);
        Assert.NotNull(GameObject.FindGameObjectWithTag("GROUND_LEVEL").GetComponent<DropDetector>());
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void ADraggedBlockFollowsTheTouchFallsWhenCutAndIsConfirmedWhenItLands()
    {
        Play.LoadMap("01");
        DragableObject block = Play.Drag(0);
        // A handle hides while its block is out of the bar.
        Assert.False(Play.Handles[0].gameObject.activeSelf);
        Play.Mouse(700, 1000);
        // The block's centre tracks the touch's world point at z 0.
        Assert.Equal((Vector2)InputUtility.ScreenToWorldPosZ0(new Vector2(700, 1000)), (Vector2)block.transform.position);
        Collider2D ground = GameObject.FindGameObjectWithTag("GROUND_LEVEL").GetComponent<Collider2D>();
        // The block overlaps the ground while it still hangs. The double tap that follows leaves
        // it current, so no cut happens while it touches the ground.
        EngineHost.Trigger(block.GetComponent<Collider2D>(), ground);
        Play.ReleaseAndCut();
        Assert.Equal(block, Play.Current);
        EngineHost.Trigger(block.GetComponent<Collider2D>(), ground, "Exit");
        // Once the block has left the ground, Space releases it. The block becomes a dynamic,
        // solid body, and a cutter effect appears on the top canvas.
        Play.Press(KeyCode.Space);
        Assert.Null(Play.Current);
        Assert.NotNull(GameUI.findSelf.topMostCanvas.GetComponentInChildren<PrzecinakGeneric>());
        Assert.False(block.GetComponent<Rigidbody2D>().isKinematic);
        Assert.False(block.GetComponent<Collider2D>().isTrigger);
        Play.Land(block);
        EngineHost.Run(1);
        // Half of the 520-wide progress bar, one block of level 01's two.
        Assert.Equal(0.5f * 520, GameUI.findSelf.progressBar.filler.sizeDelta.x, 1);
        Assert.Equal(1, CameraColorChanger.self.backgroundImage.material.GetFloat("_Position"));
        Assert.False(Play.Handles[0].gameObject.activeSelf);

        // A rewind destroys the landed block, which makes the Unity check false. It also shows its
        // handle again and empties the progress bar.
        GameUI.findSelf.OnRewindButtonClicked();
        EngineHost.Run(0.5f);
        Assert.False(block);
        Assert.True(Play.Handles[0].gameObject.activeSelf);
        Assert.Equal(0, GameUI.findSelf.progressBar.filler.sizeDelta.x, 1);

        DragableObject again = Play.Drag(0);
        Play.Mouse(540, 1850);
        // Releasing at y 1850, over the bar, destroys the dragged block and puts it back as a
        // handle.
        Play.Mouse(540, 1850, false, 0.5f);
        Assert.False(again);
        Assert.True(Play.Handles[0].gameObject.activeSelf);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void TheSliderAndSwipesTurnTheHangingBlockATouchOnItOnlyMovesIt()
    {
        Play.LoadMap("01");
        DragableObject block = Play.Drag(0);
        Play.Mouse(540, 1200, false, 0.1f);
        // A slider value of 30 turns the block to 330 degrees.
        GameUI.findSelf.rotationSlider.GetComponent<UnityEngine.UI.Slider>().value = 30;
        Assert.Equal(330, block.transform.eulerAngles.z, 1);
        // a touch on the block moves it and leaves its angle; a swipe elsewhere turns it
        Play.Mouse(540, 1200, true);
        // This drag starts on the block and moves it 300 pixels right in 5-pixel steps. Its angle
        // does not change.
        for (int x = 545; x <= 840; x += 5) Play.Mouse(x, 1200);
        Play.Mouse(840, 1200, false, 0.1f);
        Assert.Equal(330, block.transform.eulerAngles.z, 1);
        Assert.InRange(block.transform.position.x, 2.5f, 3); // 3 under the touch, less the drag threshold
        // A swipe that starts away from the block turns it.
        Play.Mouse(900, 500, true);
        for (int y = 520; y <= 700; y += 20) Play.Mouse(900, y);
        Play.Mouse(900, 700, false, 0.1f);
        Assert.NotEqual(330, block.transform.eulerAngles.z, 0);
        // a block dragged out of the bar while another hangs does not turn either
        DragableObject next = Play.Drag(1);
        Assert.Equal(0, next.transform.eulerAngles.z, 1);
        Assert.Equal(0, GameUI.findSelf.rotationSlider.GetComponent<UnityEngine.UI.Slider>().value); // the slider starts again at 0 for it
        Play.ReleaseAndCut();
        Assert.Null(GameUI.findSelf.rotationSlider.objectToRotate);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void ConfirmingEveryBlockWinsTheStarsAndDiamondsGameManagerComputed()
    {
        Play.LoadMap("01");
        int diamonds = GameManager.GetDiamondsCount();
        // Level 01 has two blocks, so this places both and starts the countdown.
        for (int i = 0; i < Play.Handles.Length; i++) Play.Place(i);
        // a rewind during the countdown, at once or once the clock shows, leaves the level unfinished
        var clock = GameUI.findSelf.countdownTimer.gameObject;
        // On the first pass the rewind comes at once. On the second it waits until the clock
        // shows. Both times the level stays unfinished, and the second block is placed again.
        for (int i = 0; i < 2; i++)
        {
            if (i == 1) Assert.True(Host.StepUntil(() => clock.activeSelf, 5));
            GameUI.findSelf.OnRewindButtonClicked();
            EngineHost.Run(5);
            Assert.False(clock.activeSelf || GameManager.IsLevelFinished("01"));
            Play.Place(1);
        }
        var screen = GameUI.findSelf.levelCompletedScreen.GetComponent<GameFinishedScreen_WellDone>();
        // Waits until the screen shows and the second child of every star is active.
        Assert.True(Host.StepUntil(() => screen.gameObject.activeSelf && screen.stars.All(s => s.transform.GetChild(1).gameObject.activeSelf), 20));
        EngineHost.Run(0.5f);
        float record = PersistentManager<TimeManager>.findSelf.timeElapsed;
        // The win's elapsed time becomes the level's time record and is shown as new.
        Assert.True(record > 0 && screen.newRecordTime.activeSelf);
        Assert.Equal(record, GameManager.GetLevelTimeRecord("01"));
        // 10 diamonds, with the zero shown as the letter O.
        Assert.Equal("+1O", screen.newDiamondsText.text);
        Assert.Equal(diamonds + 10, GameManager.GetDiamondsCount());
        Assert.Equal(3, GameManager.GetLevelStarsRecord("01"));
        Assert.True(GameManager.IsLevelFinished("01"));
        Assert.True(GameManager.IsLevelUnlocked("02"));
        Assert.False(GameUI.findSelf.levelFailedScreen.activeSelf);

        // a slower win keeps the record
        GameUI.findSelf.OnRestartLevelButtonClick();
        Assert.True(Host.StepUntil(() => !screen));
        Play.WaitForLevel("01");
        // Holding the first block for one second makes this win slower, so the record stays.
        Play.Place(0, 1);
        Play.Place(1);
        screen = GameUI.findSelf.levelCompletedScreen.GetComponent<GameFinishedScreen_WellDone>();
        Assert.True(Host.StepUntil(() => screen.gameObject.activeSelf, 20));
        Assert.False(screen.newRecordTime.activeSelf);
        Assert.Equal(record, GameManager.GetLevelTimeRecord("01"));
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void ABlockTouchingTheGroundLosesTheLevel()
    {
        Play.LoadMap("01");
        DragableObject block = Play.Drag(0);
        Play.ReleaseAndCut();
        EngineHost.Trigger(block.GetComponent<Collider2D>(), GameObject.FindGameObjectWithTag("GROUND_LEVEL").GetComponent<Collider2D>());
        Assert.True(Host.StepUntil(() => GameUI.findSelf.levelFailedScreen.activeSelf, 3));
        Assert.False(GameUI.findSelf.levelCompletedScreen.activeSelf);
        // The tries counter reads 2 after this single loss.
        Assert.Equal(2, GameManager.currentLevelTries);

        // the game-over screen's diamond counter opens the out-of-diamonds popup; watch-to-skip goes on to the next map
        TestHost.Tap("DiamondsOverall", GameUI.findSelf.levelFailedScreen.transform);
        Assert.True(ShopManager.self.outOfDiamondsPopup.gameObject.activeSelf);
        TestHost.Tap("Close", ShopManager.self.outOfDiamondsPopup);
        // Watch-to-skip moves straight on to map 02.
        TestHost.Tap("WatchToSkip");
        Play.WaitForLevel("02");
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void NextRestartPauseAndSkipDoWhatGameUISays()
    {
        Play.LoadMap("01");
        GameUI ui = GameUI.findSelf;
        TestHost.Tap("PauseButton");
        // Pausing stops the clock, and Resume sets the time scale back to 1.
        Assert.Equal(0, Time.timeScale);
        Assert.True(ui.pausePanel.activeSelf);
        TestHost.Tap("Shop", ui.pausePanel.transform);
        Assert.True(ShopManager.self.shopsRoot.activeSelf);
        TestHost.Tap("Return", ShopManager.self);
        TestHost.Tap("Button_Resume");
        Assert.Equal(1, Time.timeScale);

        ui.OnRestartLevelButtonClick();
        // A restart reloads the scene, so the old GameUI is replaced by a new one.
        Assert.True(Host.StepUntil(() => GameUI.findSelf != ui));
        Play.WaitForLevel("01");

        // Going to the next level unlocks 02 and loads it.
        GameUI.findSelf.OnNextLevelButtonClick();
        Play.WaitForLevel("02");
        Assert.True(GameManager.IsLevelUnlocked("02"));
        Assert.True(GameUI.findSelf.dangerWoodFire.activeSelf); // Fire beside Wood: warned once
        Assert.Equal(1, PlayerPrefs.GetInt(PrefsPath.dangerFireWood));

        // With 03 still locked, a skip stays on 02 and offers to unlock 03. Once 03 is unlocked,
        // the same skip loads it.
        GameUI.findSelf.OnSkipButtonClicked();
        EngineHost.Run(0.5f);
        Assert.Equal("02", LevelManager.findSelf.loadedLevel);
        Assert.True(ShopManager.self.unlockLevelPopup.gameObject.activeSelf);
        GameManager.UnlockLevel("03");
        GameUI.findSelf.OnSkipButtonClicked();
        Play.WaitForLevel("03");
    }

    [Fact]
    public void NextLevelCrossesIntoAWorldOnlyWithItsStars()
    {
        Play.LoadMap("01");
        LevelManager levels = LevelManager.findSelf;
        GameManager.UnlockLevel("03");
        levels.LoadLevel("03");
        Play.WaitForLevel("03");
        // 04 lies in World02, so leaving 03 with no stars shows the not-enough-stars popup, and 05
        // cannot be unlocked.
        levels.LoadNextLevel();
        EngineHost.Run(0.5f);
        Assert.True(ShopManager.self.notEnoughStarsPopup.gameObject.activeSelf);
        Assert.False(levels.UnlockMapIfPossible(levels.GetLevelIndex("05")));
        Assert.False(GameManager.IsWorldUnlocked("World02"));
        // Two three-star records give 6 stars, the amount the world wall asks for in
        // ProgressTests. Next Level then loads 04 and unlocks World02.
        GameManager.SetLevelStarsRecord("01", 3);
        GameManager.SetLevelStarsRecord("02", 3);
        levels.LoadNextLevel();
        Play.WaitForLevel("04");
        Assert.True(GameManager.IsWorldUnlocked("World02"));
        Assert.True(levels.UnlockMapIfPossible(levels.GetLevelIndex("sm_01")));
        Assert.True(GameManager.IsLevelUnlocked("sm_01"));
        // An index one past the last level unlocks nothing.
        Assert.False(levels.UnlockMapIfPossible(levels.jsonlevels.Count));
    }

    [Fact]
    public void StarsAndDiamondsFollowTimeAndTheRecord()
    {
        Play.LoadMap("01");
        var time = PersistentManager<TimeManager>.findSelf;
        // The private curTime is set directly, so stars can be read at any time without playing.
        FieldInfo elapsed = typeof(TimeManager).GetField("curTime", BindingFlags.NonPublic | BindingFlags.Instance);
        int Stars(float t) { elapsed.SetValue(time, t); return time.GetCurrentStarsCount(); }
        // At 10 s and 30 s: 3 stars. At 50 s: 2 stars. At 70 s: 1 star.
        Assert.Equal(new[] { 3, 3, 2, 1 }, new[] { 10f, 30f, 50f, 70f }.Select(Stars));

        MethodInfo resolve = typeof(GameManager).GetMethod("ResolveStars", BindingFlags.NonPublic | BindingFlags.Instance);
        string Resolve(float t)
        {
            elapsed.SetValue(time, t);
            object[] args = new object[4];
            // Returns the diamonds split per star. The out arguments are filled as record flag,
            // stars and diamonds.
            var split = (int[])resolve.Invoke(GameManager.findSelf, args);
            return string.Join(",", split) + $" record:{args[0]} stars:{args[1]} diamonds:{args[2]}";
        }
        // First win at 10 s: 3 + 3 + 4 = 10 diamonds, a new record and 3 stars.
        Assert.Equal("3,3,4 record:True stars:3 diamonds:10", Resolve(10));
        Assert.Equal(3, GameManager.GetLevelStarsRecord("01"));
        // The same time again pays 1 + 1 + 2 = 4 and sets no record. In each case the stars value
        // matches the stars earned less the stored record: 3 − 0, 3 − 3, and 2 − 3 at 50 s.
        Assert.Equal("1,1,2 record:False stars:0 diamonds:4", Resolve(10));
        Assert.Equal("1,1 record:False stars:-1 diamonds:2", Resolve(50));
        Assert.Equal(3, GameManager.GetLevelStarsRecord("01"));
    }

    [Fact]
    public void TheLevelTimeShowsUnderACommaCulture()
    {
        CultureInfo culture = CultureInfo.CurrentCulture;
        // German culture writes a comma as the decimal separator. The finally block restores the
        // previous culture even if an assertion fails.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            Play.LoadMap("01");
            Play.Drag(0); // the first block starts the clock
            EngineHost.Run(1.2f);
            TimeWidget widget = GameUI.findSelf.timeWidget;
            // After 1.2 seconds the whole seconds read "1", and the fraction shows as two
            // characters.
            Assert.Equal("1", widget.preText.text);
            Assert.Equal(2, widget.postText.text.Length);
            Assert.Empty(EngineHost.Exceptions);
        }
        finally { CultureInfo.CurrentCulture = culture; }
    }

    [Fact]
    public void AVisibilityCheckerOnTheMapsHidesTheImagesOutsideItsViewSpritesOrNot()
    {
        TestHost.BootToMainMenu();
        TestHost.Tap("PlayButton");
        TestHost.Tap("Classic");
        EngineHost.Run(1);
        MapsManager maps = MapsManager.self;
        // The checker is added to the maps scroller, with the map window as the area images must
        // overlap.
        var checker = maps.scroller.gameObject.AddComponent<ImageVisibilityChecker>();
        checker.overlapper = (RectTransform)MenusManager.self.mapWindow.transform;
        EngineHost.Run(0.1f);
        // A wing of map 01 in the first region stays enabled, while one of map 05 in the second
        // region is disabled.
        Assert.True(maps.regions[0].FindMapWidget("01").wings[0].enabled);
        Assert.False(maps.regions[1].FindMapWidget("05").wings[0].enabled);
        Assert.Empty(EngineHost.Exceptions);
    }
}
