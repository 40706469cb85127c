// Game modes (jobs 10, 11, 13): stars mode, endless mode, tutorials, and the rules they rest on.
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// Covers stars mode, endless mode and the two tutorial levels. Every test boots from the main
/// menu, so no game state carries over from one test to the next except the static top collider
/// below.
/// </summary>
public class ModesTests
{
    /// <summary>
    /// The cast gives null while no mode is set or while the current mode is of another type, so
    /// the helpers below can poll it until the expected mode is running.
    /// </summary>
    static T Mode<T>() where T : GameMode => GameManager.findSelf.currentGameMode as T;

    /// <summary>Main menu -> Play -> Stars -> the map's button; waits for the map in StarsMode.</summary>
    static StarsMode OpenStarsMap(string map)
    {
        TestHost.BootToMainMenu();
        TestHost.Tap("PlayButton");
        TestHost.Tap("Stars");
        // A short run lets the stars panel open before its map button is tapped.
        EngineHost.Run(0.2f);
        TestHost.Tap(map);
        Play.WaitForLevel(map);
        // The level can show before StarsMode becomes the current mode, so this steps with a limit
        // of 2 until it does.
        Assert.True(Host.StepUntil(() => Mode<StarsMode>() != null, 2));
        return Mode<StarsMode>();
    }

    static EndlessMode OpenEndless()
    {
        TestHost.BootToMainMenu();
        TestHost.Tap("PlayButton");
        TestHost.Tap("Endless");
        Assert.True(Host.StepUntil(() => Mode<EndlessMode>() != null, 5));
        // Half a second lets the endless level build its stand, so the lookup below can find the
        // object tagged "Stand".
        EngineHost.Run(0.5f);
        // Stack always lands the next block on top and then moves top to that block. This reset is
        // what makes each endless test start stacking on the stand, so OpenEndless must run before
        // the first Stack.
        top = GameObject.FindGameObjectWithTag("Stand").GetComponent<Collider2D>();
        return Mode<EndlessMode>();
    }

    static Collider2D top;
    /// <summary>
    /// Play.Handles also returns the handles that are hidden while their block is out. Only the
    /// active ones are the blocks the bar still offers.
    /// </summary>
    static ObjectUIHandle[] BarHandles => Play.Handles.Where(h => h.gameObject.activeSelf).ToArray();
    /// <summary>
    /// Zeros in this text are shown as the letter O, so expected scores are built with Replace('0',
    /// 'O').
    /// </summary>
    static string Score => GameUI.findSelf.endlessPointsBar.valueText.text;
    static string Wave => GameUI.findSelf.endlessWidgets.levelBar.valueText.text;

    /// <summary>Stack: drags the bar's first handle, cuts it, and lands it on the tower's top (what the physics would do).</summary>
    static DragableObject Take() => Play.Drag(System.Array.IndexOf(Play.Handles, BarHandles[0]));

    /// <summary>
    /// holdSeconds is game time the block hangs before it is released. The endless hint test uses
    /// it to show that a slower block scores fewer points.
    /// </summary>
    static DragableObject Stack(float holdSeconds = 0)
    {
        DragableObject block = Take();
        EngineHost.Run(holdSeconds);
        Play.ReleaseAndCut();
        var col = block.GetComponent<Collider2D>();
        // Places the block's centre half its height above the top edge of top, so the two just
        // touch. For example, a top edge at y 2 and a block 1 high put the centre at 2.5.
        block.transform.position = new Vector3(0, top.bounds.max.y + col.bounds.extents.y, 0);
        EngineHost.Collide(col, top);
        // The next Stack lands on this block, so the tower grows one block at a time.
        top = col;
        EngineHost.Run(0.5f);
        return block;
    }

    /// <summary>Drags a block and lets it fall into the ground (the drop detector's trigger).</summary>
    static void Drop()
    {
        DragableObject block = Take();
        Play.ReleaseAndCut();
        // Unlike Stack, the block is not set on the tower. The ground trigger alone decides what
        // the mode does next.
        EngineHost.Trigger(block.GetComponent<Collider2D>(), GameObject.FindGameObjectWithTag("GROUND_LEVEL").GetComponent<Collider2D>());
    }

    [Fact]
    public void TheStarsPanelLoadsSm00WhoseStarGivesStarsAndDiamondsOrTheStarsGameOver()
    {
        // sm_00 holds exactly one star, at (0, -1, 0).
        var star = Assert.Single(OpenStarsMap("sm_00").collectables);
        Assert.Equal(new Vector3(0, -1, 0), star.transform.position);
        int diamonds = GameManager.GetDiamondsCount();
        // Placing every block without touching the star ends in the stars game over, not in a win,
        // and pays no diamonds.
        for (int i = 0; i < Play.Handles.Length; i++) Play.Place(i);
        Assert.True(Host.StepUntil(() => GameUI.findSelf.gameOverStars.gameObject.activeSelf, 20));
        Assert.False(GameUI.findSelf.levelCompletedScreen.activeSelf);
        Assert.Equal(diamonds, GameManager.GetDiamondsCount());

        GameUI ui = GameUI.findSelf;
        ui.OnRestartLevelButtonClick();
        // A restart reloads the scene. The test waits for a new GameUI, a StarsMode and a filled
        // bar before it goes on.
        Assert.True(Host.StepUntil(() => GameUI.findSelf != ui && Mode<StarsMode>() != null && Play.Handles.Length > 0, 5));
        Assert.False(GameUI.findSelf.gameOverStars.gameObject.activeSelf);
        // The reload makes a new star, so it is read again from the mode.
        star = Mode<StarsMode>().collectables[0];
        for (int i = 0; i < Play.Handles.Length; i++)
            EngineHost.Trigger(Play.Place(i).GetComponent<Collider2D>(), star.GetComponent<Collider2D>());
        var screen = GameUI.findSelf.levelCompletedScreen.GetComponent<GameFinishedScreen_WellDone>();
        Assert.True(Host.StepUntil(() => screen.gameObject.activeSelf, 20));
        Assert.Equal(3, GameManager.GetLevelStarsRecord("sm_00"));
        // Three stars pay 10 diamonds and the bonus pays 5, the same amounts checked against
        // GetDiamondsReward and GetDiamondsRewardBonus in the next test.
        Assert.Equal(diamonds + 10 + 5, GameManager.GetDiamondsCount());
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void StarsModeCountsTheOverlappedStarsAndPaysForThem()
    {
        StarsMode mode = OpenStarsMap("sm_00");
        var block = Play.Place(0).GetComponent<Collider2D>();
        // Two more stars make three collectables, so the reward can be checked from 0 up to 3.
        for (int i = 0; i < 2; i++) mode.collectables.Add(Object.Instantiate(Resources.Load<CollectableItem>("Collectables/Star")));
        // Sends Enter for the first covered stars and Exit for the rest, then reads the reward.
        // Covering 2, for example, enters stars 0 and 1 and exits star 2, which gives 2.
        int Stars(int covered)
        {
            for (int i = 0; i < 3; i++) EngineHost.Trigger(block, mode.collectables[i].GetComponent<Collider2D>(), i < covered ? "Enter" : "Exit");
            return mode.GetStarsReward();
        }
        Assert.Equal(new[] { 0, 1, 2, 3 }, new[] { 0, 1, 2, 3 }.Select(Stars));
        EngineHost.Run(0.1f);
        // After the last call covered all three stars, the time widget shows three active star
        // sprites.
        Assert.Equal(3, GameUI.findSelf.timeWidget.starsRoot.GetComponentsInChildren<UnityEngine.UI.Image>().Count(s => s.sprite == GameUI.findSelf.timeWidget.starActive));
        Assert.Equal(new[] { 0, 3, 6, 10 }, new[] { 0, 1, 2, 3 }.Select(mode.GetDiamondsReward));
        Assert.Equal(5, mode.GetDiamondsRewardBonus());

        // a replay earns a third of the reward plus the bonus, no more record
        MethodInfo resolve = typeof(GameManager).GetMethod("ResolveStars", BindingFlags.NonPublic | BindingFlags.Instance);
        // ResolveStars takes four out arguments. Index 2 holds the diamonds paid, the same slot
        // PlayLevelTests reads.
        int Diamonds() { object[] a = new object[4]; resolve.Invoke(GameManager.findSelf, a); return (int)a[2]; }
        // First win with three stars: 10 diamonds plus the bonus of 5 gives 15.
        Assert.Equal(15, Diamonds());
        // On a replay the 10 diamonds for three stars become 4, and the bonus of 5 is still added.
        Assert.Equal(4 + 5, Diamonds());
        Stars(0);
        // With every star uncovered, the end of the countdown does not count as a win.
        Assert.False(mode.OnCountdownFinished());
    }

    [Fact]
    public void TheEndlessButtonPlaysWavesUntilADropOffersOneRevive()
    {
        EndlessMode mode = OpenEndless();
        Assert.Equal("__ENDLESS", LevelManager.findSelf.loadedLevel);
        Assert.Equal(3, BarHandles.Length);
        Assert.True(GameUI.findSelf.endlessWidgetsRoot.activeSelf);
        // Each stacked block adds 3 to the score (3, 6, 9, 12) and the bar refills to three. The
        // total number of handles grows by one per block, so it is 3 + i. The wave reads LVL 1
        // after the first two blocks and LVL 2 from the third.
        for (int i = 1; i <= 4; i++)
        {
            Stack();
            Assert.Equal("SCORE " + (3 * i).ToString().Replace('0', 'O'), Score);
            Assert.Equal(3, BarHandles.Length);
            Assert.Equal(3 + i, Play.Handles.Length);
            EngineHost.Run(2.5f);
            Assert.Equal(i < 3 ? "LVL 1" : "LVL 2", Wave);
        }
        // Both bests are saved as the run goes: 12 blocks and wave 2.
        Assert.Equal(12, PlayerPrefs.GetInt("UP1_ENDLESS_TOP_BLOCKS"));
        Assert.Equal(2, PlayerPrefs.GetInt("UP1_ENDLESS_TOP_WAVE"));

        // 60 diamonds cover the revive cost of 50 (shown as "5O") and leave 10.
        GameManager.SetDiamondsCount(60);
        Drop();
        EndlessRevivePopup revive = ShopManager.self.endlessRevivePopup;
        Assert.True(Host.StepUntil(() => revive.gameObject.activeSelf, 2));
        Assert.Equal(("12", "5O"), (revive.currentBlocksText.text, revive.diamondsCostText.text));
        revive.OnReviveForDiamondsButtonClicked();
        Assert.Equal(10, GameManager.GetDiamondsCount());
        Assert.False(revive.gameObject.activeSelf);
        EngineHost.Run(2);
        // After the revive the run goes on from 12, and one more block brings the score to 15.
        Stack();
        Assert.Equal("SCORE 15", Score);

        // The second drop goes straight to game over. The revive is not offered again in the same
        // run.
        Drop();
        Assert.True(Host.StepUntil(() => GameUI.findSelf.gameOverEndless.gameObject.activeSelf, 3));
        Assert.False(revive.gameObject.activeSelf);
        // Game over pays a third of the score: 15 / 3 = 5, added to the 10 left after the revive.
        Assert.Equal(10 + 15 / 3, GameManager.GetDiamondsCount());
        Assert.True(Host.StepUntil(() => GameUI.findSelf.gameOverEndless.newDiamondsText.text == "+5", 5));
        Assert.Equal(15, GameManager.GetEndlessModeTopBlocks());
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void EndlessHandHintPointsByTimeBestScoreAndNoReviveAtTenPointsOrLess()
    {
        OpenEndless();
        GameObject hint = GameUI.findSelf.endlessWidgets.dragAndDropHint;
        Assert.False(hint.activeSelf);
        // After 5 seconds with no block out, the drag hint appears.
        EngineHost.Run(5);
        Assert.True(hint.activeSelf);
        Play.Drag(0);
        Assert.False(hint.activeSelf);
        Play.Mouse(540, 1850);
        // Releasing at y 1850, over the bar, sends the block back. With no block out, the hint
        // returns after another 5 seconds.
        Play.Mouse(540, 1850, false, 0.5f); // back to the bar: OnObjectStartedReturning, no block out
        EngineHost.Run(5);
        Assert.True(hint.activeSelf);

        // A best of 100 keeps this short run from setting a new record.
        GameManager.SetEndlessModeTopBlocks(100);
        // Holding for 5.5 seconds scores 2 instead of the usual 3. Holding for 11 seconds adds
        // only 1, so the score goes from 2 to 3.
        Stack(5.5f);
        Assert.Equal("SCORE 2", Score);
        Stack(11);
        Assert.Equal("SCORE 3", Score);
        Assert.Equal(100, GameManager.GetEndlessModeTopBlocks());
        int diamonds = GameManager.GetDiamondsCount();
        Drop();
        Assert.True(Host.StepUntil(() => GameUI.findSelf.gameOverEndless.gameObject.activeSelf, 3));
        Assert.False(ShopManager.self.endlessRevivePopup.gameObject.activeSelf);
        // At a score of 3, no revive is offered, and game over pays 3 / 3 = 1 diamond.
        Assert.Equal(diamonds + 1, GameManager.GetDiamondsCount());
    }

    [Fact]
    public void EachWaveLowersTheWholeTowerAlikeAtAHighFrameRate()
    {
        EndlessMode mode = OpenEndless();
        // Reads the private set of tower transforms that the mode moves on each new wave.
        var tower = (System.Collections.Generic.HashSet<Transform>)typeof(EndlessMode).GetField("activeObjects", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(mode);
        Time.fixedDeltaTime = 0.03f; // 240 frames a second over 33 physics steps: the tower's move ends after the freeze
        for (int wave = 1; wave <= 2; wave++)
        {
            // Three blocks make a wave, as the LVL change after the third block in the endless
            // test shows.
            for (int i = 0; i < 3; i++) Stack();
            var before = tower.ToDictionary(t => t, t => t.position.y);
            // Runs 2.5 seconds in steps of 1/240 second, much shorter than the physics step set
            // above.
            EngineHost.Run(2.5f, 1 / 240f);
            // The Unity bool check skips destroyed transforms. Rounding each drop to 3 decimals
            // must leave a single value, meaning every block moved by the same amount.
            Assert.Single(before.Where(b => b.Key).Select(b => System.Math.Round(b.Key.position.y - b.Value, 3)).Distinct());
        }
    }

    static bool[] Shown(params GameObject[] hints) => hints.Select(h => h.activeSelf).ToArray();

    static void Cut()
    {
        // The same double tap away from the block that ReleaseAndCut uses, but without releasing
        // first.
        for (int i = 0; i < 2; i++) { Play.Mouse(100, 300, true); Play.Mouse(100, 300, false); }
        EngineHost.Run(0.3f);
    }

    [Fact]
    public void Levels01And03StartTheirTutorialsWhoseHintsFollowDragRotateAndCut()
    {
        Play.LoadMap("01");
        var map1 = Object.FindObjectOfType<TutorialMap1>();
        var hints1 = Object.FindObjectOfType<GameTutorial_1>();
        var stages = Object.FindObjectOfType<Tutorial>();
        GameObject[] seen = { map1.boxDrag, map1.cutChain, hints1.drag, hints1.doubleTap, stages.stages[0].item, stages.stages[2].item, stages.dummy };
        // The order of this array is boxDrag, cutChain, hints1.drag, hints1.doubleTap, stage 0
        // item, stage 2 item, dummy. At the start, only the drag hints and the dummy show.
        Assert.Equal(new[] { true, false, true, false, true, false, true }, Shown(seen));
        DragableObject block = Play.Drag(0);
        Assert.Equal(new[] { false, false, false, false, false, false, true }, Shown(seen));
        Play.Mouse(540, 1200, false, 0.1f);
        // With the block hanging, the cut hints appear: cutChain, doubleTap and the stage 2 item.
        Assert.Equal(new[] { false, true, false, true, false, true, true }, Shown(seen));
        Cut();
        // After the cut, only the double-tap hint is still shown until the block lands.
        Assert.Equal(new[] { false, false, false, true, false, false, false }, Shown(seen));
        Play.Land(block);
        Assert.Equal(new[] { false, false, false, false, false, false, false }, Shown(seen));
        // Once the box is down, the triangle's hints take over.
        Assert.Equal(new[] { true, true, false }, Shown(map1.triangleDrag, map1.dummyTriangle, map1.dummyBox));
        Play.Place(1);
        Assert.DoesNotContain(true, Shown(map1.boxDrag, map1.triangleDrag, map1.dummyBox, map1.dummyTriangle, hints1.drag));
        Assert.Empty(EngineHost.Exceptions);

        // Level 03 is unlocked directly, so it can be loaded without playing level 02.
        GameManager.UnlockLevel("03");
        MainMenuLoadingScreen.LoadMap("03");
        Play.WaitForLevel("03");
        var map2 = Object.FindObjectOfType<TutorialMap2>();
        var hints2 = Object.FindObjectOfType<GameTutorial_2>();
        var controls = Object.FindObjectOfType<Tutorial01ControllsHints>();
        stages = Object.FindObjectOfType<Tutorial>();
        seen = new[] { map2.object1Drag, map2.rotationShow, map2.cutChain, hints2.drag, hints2.rotate, hints2.doubleTap, controls.drag, controls.rotate, controls.doubleTap, stages.stages[1].item, stages.stages[2].item };
        Assert.Equal(new[] { true, false, false, true, false, false, false, false, false, false, false }, Shown(seen));
        block = Play.Drag(0);
        Play.Mouse(540, 1200, false, 0.1f);
        // Releasing the block turns on the rotation hints of all three hint sets, together with
        // stage 1's item.
        Assert.Equal(new[] { false, true, false, false, true, false, false, true, false, true, false }, Shown(seen));
        // A swipe away from the hanging block turns it, the same gesture as in the slider test.
        Play.Mouse(900, 500, true);
        for (int y = 520; y <= 700; y += 20) Play.Mouse(900, y);
        Play.Mouse(900, 700, false, 0.1f);
        Assert.NotEqual(0, block.transform.eulerAngles.z);
        // After the turn, the cut hints show, again in all three sets.
        Assert.Equal(new[] { false, false, true, false, false, true, false, false, true, false, true }, Shown(seen));
        Cut();
        Assert.False(map2.cutChain.activeSelf || stages.stages[2].item.activeSelf);
        Play.Land(block);
        // After landing, only the second object's hints show.
        Assert.Equal(new[] { false, true, true, true, true }, Shown(map2.object1Drag, map2.object2Drag, map2.object2Dummy, hints2.drag, controls.drag));
        Play.Place(1);
        Assert.DoesNotContain(true, Shown(map2.object1Drag, map2.object2Drag, map2.object1Dummy, map2.object2Dummy, hints2.drag, controls.drag));
        Assert.Empty(EngineHost.Exceptions);
    }
}
