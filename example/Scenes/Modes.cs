// The game modes' parts: GameManager's StarsMode and EndlessMode prefabs (endless sets and stand), the star collectable
// (Resources "Collectables/"), the tutorials ("Special/Tutorial1|2"), the stars maps panel (scene 1), the endless widgets
// and game-over panels (scene 2's GameUI) and the endless revive popup (the shop's popups, scene 0).
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static partial class Host
{
    /// <summary>
    /// Set by BuildModePrefabs and read later by whatever attaches the modes to GameManager.
    /// </summary>
    public static StarsMode StarsModePrefab;
    public static EndlessMode EndlessModePrefab;

    /// <summary>Called at the end of BuildPrefabs: the endless sets hold copies of its bar handles.</summary>
    static void BuildModePrefabs()
    {
        // The star is a trigger collider tagged Collectable. Its model starts on the default
        // sprite, which is also kept as stateDefault, and tagMask holds only "Dropable".
        Resources.Register("Collectables/Star", EngineHost.BuildPrefab("Star", root =>
        {
            root.tag = "Collectable";
            root.AddComponent<CircleCollider2D>().isTrigger = true;
            var star = root.AddComponent<CollectableItemStar>();
            star.model = Add<SpriteRenderer>("Model", root.transform);
            star.model.sprite = star.stateDefault = Art("star");
            star.stateOverlapping = Art("star_overlapping"); star.stateCollected = Art("star_collected");
            star.tagMask.Add("Dropable");
        }));
        Resources.Register("Special/Tutorial1", EngineHost.BuildPrefab("Tutorial1", root =>
        {
            Transform t = TutorialCanvas(root, out Canvas canvas);
            var map = root.AddComponent<TutorialMap1>();
            map.canvas = canvas;
            map.boxDrag = TutorialHint("BoxDrag", t); map.triangleDrag = TutorialHint("TriangleDrag", t); map.cutChain = TutorialHint("CutChain", t);
            // Of the first tutorial's map hints, only dummyBox starts visible; the other hints
            // wait to be shown.
            map.dummyBox = TutorialHint("DummyBox", t, true); map.dummyTriangle = TutorialHint("DummyTriangle", t);
            var hints = AddUI<GameTutorial_1>("Hints", t);
            hints.drag = TutorialHint("Drag", hints.transform); hints.doubleTap = TutorialHint("DoubleTap", hints.transform);
            TutorialStages(t, false);
        }));
        Resources.Register("Special/Tutorial2", EngineHost.BuildPrefab("Tutorial2", root =>
        {
            Transform t = TutorialCanvas(root, out Canvas canvas);
            var map = root.AddComponent<TutorialMap2>();
            map.canvas = canvas;
            map.object1Drag = TutorialHint("Object1Drag", t); map.object2Drag = TutorialHint("Object2Drag", t);
            map.rotationShow = TutorialHint("RotationShow", t); map.cutChain = TutorialHint("CutChain", t);
            // As in Tutorial1, only the first dummy starts active. This tutorial also adds the
            // rotation hints and a ControlsHints group.
            map.object1Dummy = TutorialHint("Object1Dummy", t, true); map.object2Dummy = TutorialHint("Object2Dummy", t);
            var hints = AddUI<GameTutorial_2>("Hints", t);
            hints.drag = TutorialHint("Drag", hints.transform); hints.rotate = TutorialHint("Rotate", hints.transform); hints.doubleTap = TutorialHint("DoubleTap", hints.transform);
            var controls = AddUI<Tutorial01ControllsHints>("ControlsHints", t);
            controls.drag = TutorialHint("Drag", controls.transform); controls.rotate = TutorialHint("Rotate", controls.transform); controls.doubleTap = TutorialHint("DoubleTap", controls.transform);
            TutorialStages(t, true);
        }));

        StarsModePrefab = EngineHost.BuildPrefab("StarsMode", root =>
        {
            var m = root.AddComponent<StarsMode>();
            // Both default item logics are switched on in one chained assignment.
            m.useDefaultItemConfirmedLogic = m.useDefaultItemDroppedLogic = true;
            m.returnToMainMenuMapTarget = MapScreenType.Stars;
        }).GetComponent<StarsMode>();

        EndlessModePrefab = EngineHost.BuildPrefab("EndlessMode", root =>
        {
            var m = root.AddComponent<EndlessMode>();
            m.returnToMainMenuMapTarget = MapScreenType.GameModes;
            m.rbd2DGroup = root.AddComponent<Rigidbody2DGroup>();
            m.groundLevelOffest = 4.5f; // each wave lowers the tower's top to this height over the drop detector (-12): -7.5, in view
            m.frozenBlocksMaterial = new Material(Shader.Find("Custom/FrozenBlocks")) { name = "FrozenBlocks" };
            // The stand is a static 6×1 collider at y = -4. Its Stand component gets Metal, which
            // Stand.Start turns into a Metal substance component because spawnSubstance defaults
            // to true.
            m.stands.Add(EngineHost.BuildPrefab("EndlessStand", s =>
            {
                s.tag = "Stand";
                s.transform.position = new Vector3(0, -4, 0);
                s.AddComponent<BoxCollider2D>().size = new Vector2(6, 1);
                s.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Static;
                s.AddComponent<Stand>().substance = SubstanceType.Metal;
                s.AddComponent<SpriteRenderer>().sprite = Art("endless_stand");
            }));
            // two sets of the blocks' bar handles, each leading to the other at the next wave
            var handles = Resources.LoadAll<DragableObject>("Dragables/Block").GroupBy(HandleName).Select(g => EndlessHandle(g.First())).ToList();
            // Both sets receive the same list of handle objects, so the two sets share those
            // handles.
            var sets = new[] { "EndlessSet_A", "EndlessSet_B" }.Select(n => { var s = ScriptableObject.CreateInstance<EndlessModeSet>(); s.name = n; s.dragables.AddRange(handles); return s; }).ToList();
            // The link goes both ways, so the waves alternate A, B, A, B and so on.
            sets[0].connectedSets.Add(sets[1]); sets[1].connectedSets.Add(sets[0]);
            m.sets.AddRange(sets);
        }).GetComponent<EndlessMode>();
    }

    /// <summary>A copy of the block's bar handle that spawns it (the levels' handles get their block from LevelManager).</summary>
    static ObjectUIHandle EndlessHandle(DragableObject block)
    {
        string[] p = block.name.Split('_');
        // The path uses the first two name segments. For "A_B_1" it is "Dragables/A/A_B/A_B_UI". A
        // block name with no underscore makes p[1] out of range. Instantiate makes a scene copy,
        // so setting objectToSpawn below leaves the loaded handle untouched.
        var handle = Object.Instantiate(Resources.Load<ObjectUIHandle>("Dragables/" + p[0] + "/" + p[0] + "_" + p[1] + "/" + HandleName(block)));
        handle.name = "Endless_" + block.name;
        handle.dragInstantiate.objectToSpawn = block;
        return handle;
    }

    /// <summary>
    /// Replaces only the last underscore segment: "A_B_1" → "A_B_UI". A name with no underscore
    /// becomes just "UI".
    /// </summary>
    static string HandleName(DragableObject block) { string[] p = block.name.Split('_'); p[p.Length - 1] = "UI"; return string.Join("_", p); }

    static Transform TutorialCanvas(GameObject root, out Canvas canvas)
    {
        // The RectTransform is added first, before the Canvas component.
        root.AddComponent<RectTransform>();
        canvas = root.AddComponent<Canvas>();
        // ScreenSpaceCamera is set, but no camera is assigned here; TutorialMap1/2 keep the canvas
        // reference.
        canvas.renderMode = RenderMode.ScreenSpaceCamera;
        root.AddComponent<GameTutorial>();
        return root.transform;
    }

    static GameObject TutorialHint(string name, Transform parent, bool active = false)
    {
        // Hints default to hidden; pass active = true for the ones that show from the start.
        var hint = UI(name, parent, typeof(Image));
        hint.SetActive(active);
        return hint;
    }

    /// <summary>Tutorial's stages: drag (shown first), rotate, cut; the dummy shows where the block goes.</summary>
    static void TutorialStages(Transform parent, bool rotation)
    {
        var tutorial = AddUI<Tutorial>("Stages", parent);
        tutorial.showRotationTutorial = rotation;
        // Only the first stage, DragStage (i == 0), starts active; the later stages start hidden.
        tutorial.stages = new[] { "DragStage", "RotateStage", "CutStage" }.Select((n, i) => new TutorialStage { item = TutorialHint(n, tutorial.transform, i == 0) }).ToArray();
        tutorial.dummy = TutorialHint("Dummy", tutorial.transform, true);
    }

    /// <summary>Scene 1: the stars maps panel (CollectionModeMapsPanel, hidden), opened from the game-modes panel.</summary>
    public static CollectionModeMapsPanel BuildCollectionModeMapsPanel(Transform parent, MainMenuGameModesPanel modes)
    {
        // The panel starts hidden. The game-modes panel holds it as collectionModePanel and opens
        // it from there.
        var go = Inactive(UI("CollectionModeMapsPanel", parent));
        var panel = go.AddComponent<CollectionModeMapsPanel>();
        panel.modesPanel = modes;
        var scroll = AddUI<ScrollRect>("Scroll", go.transform);
        panel.mapsRoot = (RectTransform)UI("Maps", scroll.transform).transform;
        // mapsRoot is the ScrollRect's content, so the map buttons laid out under it scroll.
        scroll.content = panel.mapsRoot;
        Btn("Return", go.transform, panel.OnReturnButtonClicked);

        // the map button template: a hidden scene object outside mapsRoot (InitializeButtons clears mapsRoot)
        var b = UI("MapButton", go.transform, typeof(Image), typeof(Button), typeof(CollectionMapButton)).GetComponent<CollectionMapButton>();
        b.gameObject.SetActive(false);
        ((RectTransform)b.transform).sizeDelta = panel.buttonSize;
        b.button = b.GetComponent<Button>(); b.background = b.GetComponent<Image>(); b.scrollRect = scroll;
        b.padlock = UI("Padlock", b.transform, typeof(Image));
        b.starsRoot = UI("Stars", b.transform);
        b.stars = Enumerable.Range(0, 3).Select(i => AddUI<Image>("Star" + i, b.starsRoot.transform)).ToArray();
        b.mapNamePlate = UI("NamePlate", b.transform);
        b.mapNameText = AddUI<Text>("Name", b.mapNamePlate.transform);
        b.connections = new[] { "Top", "Right", "Bottom", "Left" }.Select(n => UI("Connection" + n, b.transform, typeof(Image))).ToArray();
        // Every connection starts hidden; the button itself decides which sides to show.
        foreach (GameObject c in b.connections) c.SetActive(false);
        b.starActive = Art("map_star_active"); b.starInactive = Art("map_star_inactive");
        b.backgroundLocked = Art("map_locked"); b.backgroundsUnlocked = new[] { Art("map_bg_0"), Art("map_bg_1"), Art("map_bg_2") };
        panel.mapButtonPrefab = b;
        return panel;
    }

    /// <summary>Scene 2: GameUI's endless widgets (hidden until EndlessMode shows them), the endless and stars game-over panels.</summary>
    static void BuildModesUI(GameUI ui, Transform u)
    {
        // The endless widgets root starts inactive. Its children are still created and their
        // references stored on GameUI for EndlessMode.
        var root = Inactive(UI("EndlessWidgets", u));
        var w = root.AddComponent<EndlessWidgets>();
        w.pointsBar = PointsBar("PointsBar", root.transform);
        w.levelBar = PointsBar("LevelBar", root.transform);
        w.infoText = AddUI<Text>("Info", root.transform);
        w.dragAndDropHint = TutorialHint("DragAndDropHint", root.transform);
        w.dotsBar = AddUI<EndlessDotsBar>("DotsBar", root.transform);
        // The dot prefab gets its RectTransform first; the Image is added to the returned prefab
        // object and kept as the dot template.
        w.dotsBar.dotPrefab = EngineHost.BuildPrefab("Dot", d => d.AddComponent<RectTransform>()).AddComponent<Image>();
        w.dotsBar.dotActive = Art("dot_active"); w.dotsBar.dotInactive = Art("dot_inactive");
        ui.endlessWidgets = w; ui.endlessWidgetsRoot = root;
        ui.endlessPointsBar = w.pointsBar; ui.endlessDotsBar = w.dotsBar;
        ui.endlessTimeBar = AddUI<EndlessTimeLeftBar>("TimeLeftBar", root.transform);
        ui.endlessTimeBar.fill = AddUI<Image>("Fill", ui.endlessTimeBar.transform);

        var g = AddUI<GameOverEndlessPanel>("GameOverEndless", u);
        Transform t = g.transform;
        g.levelNameText = AddUI<Text>("LevelName", t);
        g.timeCounterWidget = (RectTransform)UI("Time", t).transform; g.timeCounterText = AddUI<Text>("Value", g.timeCounterWidget);
        g.blocksCounterWidget = (RectTransform)UI("Blocks", t).transform; g.blocksCounterText = AddUI<Text>("Value", g.blocksCounterWidget);
        g.blocksTopText = AddUI<Text>("Best", g.blocksCounterWidget);
        g.diamondsCounterWidget = (RectTransform)UI("Diamonds", t).transform; g.diamondsCounterText = AddUI<Text>("Value", g.diamondsCounterWidget);
        g.newDiamondsText = AddUI<Text>("NewDiamonds", g.diamondsCounterWidget);
        g.diamondsUpdater = AddUI<DiamondsTextUpdater>("DiamondsOverall", t);
        g.diamondsUpdater.text = AddUI<Text>("Count", g.diamondsUpdater.transform);
        // The diamonds fly from the round's diamond counter to the overall diamond display, whose
        // updater the effect then refreshes.
        g.startDiamonds = g.diamondsCounterWidget; g.targetDiamonds = (RectTransform)g.diamondsUpdater.transform;
        var effect = g.diamondsCollectionEffect = AddUI<DiamondsCollectionEffect>("DiamondsEffect", t);
        effect.start = g.startDiamonds; effect.target = g.targetDiamonds; effect.updater = g.diamondsUpdater;
        effect.particlesRoot = UI("Particles", effect.transform).transform;
        // The effect has exactly 25 particle images to animate.
        for (int i = 0; i < 25; i++) UI("Diamond" + i, effect.particlesRoot, typeof(Image));
        Btn("Restart", t, ui.OnRestartLevelButtonClick);
        Btn("GameModes", t, ui.ReturnToGameModesMenu);
        // The panel is filled while active and only hidden at the end; GameUI shows it when an
        // endless game ends.
        g.gameObject.SetActive(false);
        ui.gameOverEndless = g;

        // The stars game-over screen reuses the standard game-over builder, renamed so it can be
        // told apart.
        var stars = BuildGameOver(u, ui);
        stars.name = "GameOverStars";
        ui.gameOverStars = stars.GetComponent<GameFinishedScreen_GameOver>();
    }

    static EndlessPointsBar PointsBar(string name, Transform parent)
    {
        var bar = AddUI<EndlessPointsBar>(name, parent);
        bar.valueText = AddUI<Text>("Value", bar.transform);
        return bar;
    }

    /// <summary>Scene 0: the endless revive popup on the shop's popups canvas (hidden until EndlessMode opens it).</summary>
    public static EndlessRevivePopup BuildEndlessRevivePopup(Transform parent)
    {
        var p = Popup<EndlessRevivePopup>(parent);
        Transform t = p.transform;
        p.progressBarFill = AddUI<Image>("CountdownFill", t);
        // diamondsCostText is not created here; it must already be set when Popup returns. It is
        // only moved onto the diamonds button, and worldPositionStays false keeps its local
        // layout.
        p.diamondsCostText.transform.SetParent(Btn("ReviveForDiamonds", t, p.OnReviveForDiamondsButtonClicked).transform, false);
        p.reviveForVideoWidget = Btn("ReviveForVideo", t, p.OnReviveForVideoButtonClicked);
        Btn("Close", t, p.OnCloseButtonClicked);
        return p;
    }
}
