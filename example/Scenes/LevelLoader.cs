// Scene 2, "LevelLoader", and the prefabs that LevelManager loads on its way (blocks and their bar handles for the
// names in the shipped levels, the hint template, the ground levels, the destruction pieces) and the cutters.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SVGImporter;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Spine.Unity;

public static partial class Host
{
    /// <summary>The worlds' ground levels (LevelManager.gameWorlds[].groundLevels) and the hint template (LevelManager.hintTemplatePrefab).</summary>
    public static GameObject[] GroundLevels;
    public static HintContent HintTemplate;
    static GameObject piece;

    /// <summary>
    /// Scene 2's builder, run each time the LevelLoader scene loads: game systems first, then the
    /// camera and the top return area, the GameUI canvas with its widgets and end screens, the
    /// scene's own rope cutter, the ground, and the chain the current block hangs on.
    /// </summary>
    static void BuildLevelLoader()
    {
        BuildGameSystems(); // removes itself while the booted one lives; the level editor's play-test comes here without one
        var cam = Obj("Main Camera", null, typeof(Camera)).GetComponent<Camera>();
        cam.tag = "MainCamera";
        cam.orthographicSize = 9.6f;
        cam.transform.position = new Vector3(0, 0, -10);
        cam.gameObject.AddComponent<CameraRescaler>();

        // the return area: the bar's strip at the top of the screen, on a canvas in front of the camera (1 px = 0.01 unit)
        var areaCanvas = AddUI<Canvas>("ReturnAreaCanvas", cam.transform);
        // Screen-space-camera mode needs worldCamera set, or the canvas would have no camera to
        // render through.
        areaCanvas.renderMode = RenderMode.ScreenSpaceCamera; areaCanvas.worldCamera = cam;
        areaCanvas.transform.localPosition = new Vector3(0, 0, 10);
        // Worked numbers: at this scale the 1080 px area is 10.8 units wide, which matches the
        // blocks' minPosX and maxPosX of −5.4 and 5.4.
        areaCanvas.transform.localScale = new Vector3(0.01f, 0.01f, 1);
        var area = AddUI<DropableObjectReturnArea>("ReturnArea", areaCanvas.transform);
        area.canvas = areaCanvas;
        ((RectTransform)area.transform).sizeDelta = new Vector2(1080, 300);
        // 960 px × 0.01 = 9.6 units above the camera's centre, the top edge of an orthographic
        // size of 9.6. The 300 px height then reaches down to 6.6 units.
        area.transform.localPosition = new Vector3(0, 960, 0); // DropableObjectReturnArea's bounds reach down from its position

        var ui = Obj("GameUI", null, typeof(RectTransform), typeof(Canvas), typeof(GameUI)).GetComponent<GameUI>();
        Transform u = ui.transform;
        ((RectTransform)u).sizeDelta = new Vector2(1080, 1920);
        var background = AddUI<Image>("Background", u);
        var colors = cam.gameObject.AddComponent<CameraColorChanger>();
        colors.backgroundImage = background;
        // A linear curve from (0,0) to (1,1) passes the change's progress through unchanged.
        colors.smoothing = AnimationCurve.Linear(0, 0, 1, 1);

        var bar = AddUI<ObjectsBar>("ObjectsBar", u);
        bar.barRect = (RectTransform)bar.transform;
        bar.barRect.sizeDelta = new Vector2(1080, 300);
        // The bar's centre is 810 and its height 300, so it spans 660 to 960: the top strip of a
        // 1920-tall canvas centred at 0. This is the same strip as the return area.
        bar.barRect.anchoredPosition = new Vector2(0, 810);
        bar.scroller = AddUI<ScrollableHorizontalLayout>("Objects", bar.transform);
        bar.objectsRoot = bar.scroller.transform;

        var progress = AddUI<ProgressBar>("ProgressBar", u);
        ((RectTransform)progress.transform).sizeDelta = new Vector2(520, 20);
        progress.filler = (RectTransform)UI("Filler", progress.transform).transform;
        // The filler starts at width 0 of the bar's 520 px.
        progress.filler.sizeDelta = new Vector2(0, 20);

        var slider = UI("RotationSlider", u, typeof(Slider), typeof(RotationSlider));
        var s = slider.GetComponent<Slider>();
        s.minValue = -180; s.maxValue = 180;
        // The slider covers −180 to 180, and its changes reach RotationSlider only through this
        // listener added in code. Balance wires its slider the same way.
        s.onValueChanged.AddListener(slider.GetComponent<RotationSlider>().OnValueChangedInternal);

        var time = AddUI<TimeWidget>("TimeWidget", u);
        time.preText = AddUI<Text>("Seconds", time.transform);
        time.postText = AddUI<Text>("Hundredths", time.transform);
        time.starsRoot = UI("Stars", time.transform).transform;
        time.starActive = Art("star_active"); time.starNotActive = Art("star_inactive");
        // All three star images start with the active sprite.
        for (int i = 0; i < 3; i++) AddUI<Image>("Star" + i, time.starsRoot).sprite = time.starActive;

        var countdownRoot = UI("Countdown", u);
        var countdown = AddUI<CountdownTimer>("CountdownTimer", countdownRoot.transform);
        countdown.clock = countdown.transform;
        countdown.wskazowka = UI("Hand", countdown.transform).transform;
        // Builds three Text objects named "1", "2" and "3", in that order.
        countdown.numbers = Enumerable.Range(1, 3).Select(i => UI(i.ToString(), countdown.transform, typeof(Text))).ToArray();
        countdown.clockGraphic = AddUI<SkeletonGraphic>("Clock", countdown.transform);
        countdown.audioSource = countdown.gameObject.AddComponent<AudioSource>();
        countdown.soundSets = new[] { "11_clock_" };

        var hint = AddUI<Hint>("Hint", u);
        hint.countText = AddUI<Text>("Count", hint.transform);
        Btn("Button", hint.transform, hint.OnHintButtonClicked);

        ui.objectsBar = bar; ui.progressBar = progress; ui.rotationSlider = slider.GetComponent<RotationSlider>();
        ui.canvas = ui.GetComponent<Canvas>(); ui.topMostCanvas = AddUI<Canvas>("TopMostCanvas", u);
        ui.timeWidget = time; ui.levelName = AddUI<Text>("LevelName", u);
        ui.countdownTimer = countdown; ui.hintWidget = hint.gameObject;
        ui.finishedAllLevelsPopup = Inactive(UI("FinishedAllLevelsPopup", u));
        ui.hintAvialablePopup = Inactive(UI("HintAvailablePopup", u));
        Btn("Close", ui.hintAvialablePopup.transform, () => ui.hintAvialablePopup.SetActive(false));
        ui.dangerWoodFire = Inactive(UI("DangerWoodFire", u));
        ui.allLevelFinishedXMas = Inactive(UI("AllLevelsFinishedXMas", u));
        // The GenericScriptsCollection is added to the GameUI object itself, so the editor
        // button's handler lives beside GameUI.
        ui.editorButton = Btn("EditorButton", u, u.gameObject.AddComponent<GenericScriptsCollection>().LoadEditModeScene);
        Btn("PauseButton", u, ui.OnPauseButtonClick);
        Btn("RewindButton", u, ui.OnRewindButtonClicked);
        Btn("RestartButton", u, ui.OnRestartLevelButtonClick);

        ui.pausePanel = Inactive(UI("PausePanel", u));
        // The button names below must stay as they are, since EndlessMode finds Button_Map by its
        // path.
        Transform pauseButtons = UI("ButtonsLayout", ui.pausePanel.transform).transform; // EndlessMode hides ButtonsLayout/Button_Map
        Btn("Button_Resume", pauseButtons, ui.OnResumeButtonClicked);
        Btn("Button_Restart", pauseButtons, ui.OnRestartLevelButtonClick);
        Btn("Button_Map", pauseButtons, ui.GoToMap);
        Btn("Button_MainMenu", pauseButtons, ui.GoToMainMenu);
        // The shop is told the pause panel it was opened from.
        Btn("Shop", pauseButtons, () => ui.OnShopButtonClicked(ui.pausePanel));

        ui.levelCompletedScreen = BuildWellDone(u, ui);
        ui.levelFailedScreen = BuildGameOver(u, ui);
        // The two end screens are built after the pause panel, and BuildModesUI gets both the
        // GameUI and its transform.
        BuildModesUI(ui, u);

        var cutter = Obj("RopeCutter", null, typeof(RopeCutter)).GetComponent<RopeCutter>();
        cutter.initializeOnAwake = true; cutter.doNotDestroyOnLoad = false; // the scene's own: Initialize it on Awake, gone with the scene
        Obj("EventSystem", null, typeof(EventSystem), typeof(StandaloneInputModule));

        // With a null root, Ground creates a new object named "GroundLevel". The prefab builder
        // passes its own root instead.
        Ground("GroundLevel", null);
        Obj("GroundLevelOccluder", null, typeof(SpriteRenderer)).tag = "GroundLevelOccluder";

        // the chain the current block hangs on: its collider (tagged "Rope") is what RopeCutter's cut line hits
        var chain = Obj("Chain", null, typeof(EdgeCollider2D), typeof(UnityEngine.Rendering.SortingGroup), typeof(Chain)).GetComponent<Chain>();
        // RopeCutter's cut line finds the chain by this tag.
        chain.tag = "Rope";
        var edge = chain.GetComponent<EdgeCollider2D>();
        // A trigger edge from the chain's origin to 30 units straight up. As a trigger it reports
        // the cut line without pushing bodies.
        edge.isTrigger = true; edge.points = new[] { Vector2.zero, new Vector2(0, 30) };
        chain.sortingGroup = chain.GetComponent<UnityEngine.Rendering.SortingGroup>();
        chain.clipRect = bar.barRect;
        chain.jointsController = Add<ChainJointsController>("Links", chain.transform);
        // Four links placed at local y 3, 2, 1 and 0. Only the first, Link0, is tagged
        // "ChainAnchor".
        for (int i = 0; i < 4; i++)
        {
            var link = Obj("Link" + i, chain.jointsController.transform, typeof(Rigidbody2D), typeof(HingeJoint2D), typeof(SpriteRenderer));
            link.transform.localPosition = new Vector3(0, 3 - i, 0);
            link.GetComponent<SpriteRenderer>().sprite = Art("chain_link");
            if (i == 0) link.tag = "ChainAnchor";
        }
    }

    /// <summary>
    /// Builds the level-completed screen under the GameUI, fills every field
    /// GameFinishedScreen_WellDone uses, wires its buttons to GameUI, and returns it inactive.
    /// </summary>
    static GameObject BuildWellDone(Transform u, GameUI ui)
    {
        var screen = UI("LevelCompleted", u, typeof(GameFinishedScreen_WellDone));
        var w = screen.GetComponent<GameFinishedScreen_WellDone>();
        Transform t = screen.transform;
        w.logoController = Logo(t);
        w.background = AddUI<SVGImage>("Background", t);
        w.newRecordTime = UI("NewRecordTime", t); w.newRecordStars = UI("NewRecordStars", t);
        w.timeElapsedText = AddUI<Text>("Time", t); w.levelNameText = AddUI<Text>("LevelName", t);
        w.starsOverall = AddUI<Text>("StarsOverall", t); w.diamondsOverall = AddUI<Text>("DiamondsOverall", t);
        w.newStarsText = AddUI<Text>("NewStars", t); w.newDiamondsText = AddUI<Text>("NewDiamonds", t);
        w.diamondsUpdater = AddUI<DiamondsTextUpdater>("Diamonds", t);
        w.diamondsUpdater.text = AddUI<Text>("Count", w.diamondsUpdater.transform);
        // Tapping the diamonds count opens the diamonds shop.
        Tap(w.diamondsUpdater.gameObject, ui.OpenOpenDiamondsShop);
        w.polaroid = AddUI<Polaroid>("Polaroid", t);
        w.polaroid.img = AddUI<RawImage>("Photo", w.polaroid.transform);
        BuildPolaroid(w.polaroid);
        w.timeWidget = UI("TimeWidget", t);
        w.starsLayoutGroup = AddUI<HorizontalLayoutGroup>("Stars", t);
        w.stars = new GameObject[3];
        // Each of the three stars gets its own diamonds effect. The effect flies from the star to
        // the diamonds counter and updates it. Both the effect and the star's skeleton start
        // inactive.
        for (int i = 0; i < 3; i++)
        {
            var star = UI("Star" + i, w.starsLayoutGroup.transform);
            var effect = UI("Diamonds", star.transform, typeof(DiamondsCollectionEffect)).GetComponent<DiamondsCollectionEffect>();
            effect.gameObject.SetActive(false);
            UI("Skeleton", star.transform, typeof(SkeletonGraphic)).SetActive(false);
            effect.start = effect.transform; effect.target = w.diamondsUpdater.transform; effect.updater = w.diamondsUpdater;
            effect.particlesRoot = UI("Particles", effect.transform).transform;
            // Each effect has 40 particle objects.
            for (int p = 0; p < 40; p++) UI("Diamond" + p, effect.particlesRoot);
            w.stars[i] = star;
        }
        Btn("Next", t, ui.OnNextLevelButtonClick);
        Btn("Restart", t, ui.OnRestartLevelButtonClick);
        Btn("Map", t, ui.GoToMap);
        screen.SetActive(false);
        return screen;
    }

    /// <summary>
    /// Builds the level-failed screen the same way as BuildWellDone: the logo, the texts, the
    /// diamonds tap and the buttons, returned inactive.
    /// </summary>
    static GameObject BuildGameOver(Transform u, GameUI ui)
    {
        var screen = UI("LevelFailed", u, typeof(GameFinishedScreen_GameOver));
        var g = screen.GetComponent<GameFinishedScreen_GameOver>();
        Transform t = screen.transform;
        g.logoController = Logo(t);
        g.background = AddUI<SVGImage>("Background", t);
        g.levelNameText = AddUI<Text>("LevelName", t); g.timeText = AddUI<Text>("Time", t);
        g.diamondsOverall = AddUI<Text>("DiamondsOverall", t); g.starsOverall = AddUI<Text>("StarsOverall", t);
        Tap(g.diamondsOverall.gameObject, ui.OpenOpenDiamondsShop);
        Btn("Restart", t, ui.OnRestartLevelButtonClick);
        Btn("Skip", t, ui.OnSkipButtonClicked);
        Btn("WatchToSkip", t, ui.OnWatchToSkipButtonClick);
        Btn("Map", t, ui.GoToMap);
        screen.SetActive(false);
        return screen;
    }

    static SkeletonLogoController Logo(Transform parent)
    {
        var logo = UI("Logo", parent, typeof(SkeletonGraphic), typeof(SkeletonLogoController)).GetComponent<SkeletonLogoController>();
        logo.skeletonGraphic = logo.GetComponent<SkeletonGraphic>();
        // The controller plays these three animations by name on the logo's skeleton.
        logo.inAnimation = "in"; logo.idleAnimation = "idle"; logo.outAnimation = "out";
        return logo;
    }

    /// <summary>The ground: the drop detector's trigger under the stands, on the "Base" layer.</summary>
    static GameObject Ground(string name, GameObject root)
    {
        root = root ?? Obj(name);
        root.tag = "GROUND_LEVEL";
        root.layer = LayerMask.NameToLayer("Base");
        // At y −12 the 60×4 box spans y −14 to −10 and x −30 to 30. That is wholly below a
        // size-9.6 view, whose bottom is at −9.6, so a falling block meets it only after leaving
        // the screen.
        root.transform.position = new Vector3(0, -12, 0);
        var col = root.AddComponent<BoxCollider2D>();
        col.size = new Vector2(60, 4); col.isTrigger = true;
        root.AddComponent<DropDetector>();
        root.AddComponent<SpriteRenderer>().sprite = Art(name);
        return root;
    }

    /// <summary>
    /// Registers the ground levels, the hint template, the destruction piece, a block and handle
    /// for each level name, and the mode prefabs. The piece is built before any block because Block
    /// stores it in each block's ColorToCube. Setup runs this before BuildEditorPrefabs, which
    /// derives its variants from the blocks registered here.
    /// </summary>
    static void BuildPrefabs()
    {
        GroundLevels = new[] { "GroundLevel_Trawa", "GroundLevel_Woda", "GroundLevel_Pily" }
            .Select(n => EngineHost.BuildPrefab(n, root => Ground(n, root))).ToArray();
        // The ground levels are registered as "Grounds/<name>". The level editor loads
        // "Grounds/GroundLevel_Pily" by this path.
        foreach (GameObject g in GroundLevels) Resources.Register("Grounds/" + g.name, g);

        HintTemplate = EngineHost.BuildPrefab("HintContent", root =>
        {
            root.AddComponent<Canvas>();
            var h = root.AddComponent<HintContent>();
            h.canvas = root.GetComponent<Canvas>();
            h.itemsContainer = Obj("Items", root.transform).transform;
            h.background = Obj("Background", root.transform, typeof(SpriteRenderer)).transform;
            // A persistent listener is serialized with the prefab, so each instantiated hint keeps
            // its close button wired. A runtime AddListener would not be copied.
            UnityEditor.Events.UnityEventTools.AddPersistentListener(UI("Close", root.transform, typeof(Image), typeof(Button)).GetComponent<Button>().onClick, h.OnCloseButtonClicked);
        }).GetComponent<HintContent>();

        piece = EngineHost.BuildPrefab("DestructionPiece", root =>
        {
            var mr = root.AddComponent<MeshRenderer>();
            mr.sharedMaterial = new Material(Shader.Find("Piece"));
            root.AddComponent<Rigidbody2D>();
            var p = root.AddComponent<DestructionPiece>();
            p.mr = mr; p.pieceTextures = new[] { new Texture2D(4, 4) };
            root.AddComponent<ReturnToPoolAfterDuration>();
        });

        // a block and a bar handle for every name the shipped levels use (stands are blocks too)
        string dir = Path.Combine(Resources.RootFolder, "JSONLevels");
        // Without a JSONLevels folder the list is empty, so no level blocks or handles are
        // registered.
        var levels = Directory.Exists(dir) ? Directory.GetFiles(dir, "*.json").Select(f => JSONLevel.LoadFromString(File.ReadAllText(f))).ToList() : new List<JSONLevel>();
        // Several block names share one handle, so this set registers each handle once.
        var handles = new HashSet<string>();
        // Names from both the dragable and the stand entries are merged. Distinct registers each
        // block once.
        foreach (string name in levels.SelectMany(l => l.dragableObjectEntries.Concat(l.standEntries)).Select(e => e.name).Distinct())
        {
            string[] parts = name.Split('_');
            string folder = "Dragables/" + parts[0] + "/" + parts[0] + "_" + parts[1] + "/";
            // Names need at least three parts separated by underscores. The third part sets the
            // width: L gives 5, M gives 3, anything else 2. For example, "A_B_M_W" goes in folder
            // "Dragables/A/A_B/" with width 3.
            Resources.Register(folder + name, Block(name, parts[2] == "L" ? 5 : parts[2] == "M" ? 3 : 2));
            parts[parts.Length - 1] = "UI";
            // The last part is replaced with UI, so "A_B_M_W" gets the handle "A_B_M_UI" in the
            // same folder.
            string handle = string.Join("_", parts);
            if (handles.Add(handle)) Resources.Register(folder + handle, Handle(handle));
        }
        BuildModePrefabs();
    }

    /// <summary>A cutter (GameManager.przecinaki): where a chain is cut it plays its Spine cut animation and particles, then goes.</summary>
    public static Przecinak Cutter(string name, int cost)
    {
        var cutter = Item<PrzecinakGeneric>(name, cost);
        cutter.animationName = "cut";
        GameObject skeleton = EngineHost.BuildPrefab("Skeleton", r => { r.AddComponent<RectTransform>(); r.AddComponent<MeshRenderer>(); });
        cutter.skelAnimation = skeleton.AddComponent<SkeletonAnimation>();
        skeleton.transform.SetParent(cutter.transform, false);
        GameObject particles = EngineHost.BuildPrefab("Particles", r => r.AddComponent<ParticleSystem>());
        particles.SetActive(false);
        particles.transform.SetParent(cutter.transform, false);
        cutter.particles = particles.GetComponent<ParticleSystem>();
        return cutter;
    }

    /// <summary>A block: kinematic until its chain is cut; its chain hangs from chainPinpoint at its top.</summary>
    static GameObject Block(string name, float width) => EngineHost.BuildPrefab(name, root =>
    {
        var size = new Vector2(width, 1);
        root.tag = "Dropable";
        root.AddComponent<Rigidbody2D>().isKinematic = true;
        root.AddComponent<BoxCollider2D>().size = size;
        var graphic = Obj("Graphic", root.transform, typeof(SVGRenderer));
        var pin = Obj("ChainPinpoint", root.transform);
        // The pin sits at half the height, 0.5 units, which is the block's top edge.
        pin.transform.localPosition = new Vector3(0, size.y / 2, 0);
        var block = root.AddComponent<DragableObject>();
        block.svgRenderer = graphic.GetComponent<SVGRenderer>();
        block.chainPinpoint = pin.transform;
        block.minPosX = -5.4f; block.maxPosX = 5.4f; // the screen's width at size 9.6 (PlayerController sets its own; the editor keeps these)
        // The block refers to the shared destruction-piece prefab, which must already be built.
        root.AddComponent<ColorToCube>().spawnedObjectPrefab = piece;
        var scale = root.AddComponent<AnimationScale>();
        // A spawned block grows from a quarter of its size to full size over 0.25 s.
        scale.startScale = Vector3.one / 4; scale.endScale = Vector3.one; scale.duration = 0.25f;
    });

    /// <summary>A bar handle (ObjectUIHandle): dragged down, it creates its block (UIOnDragInstantiateDragableObject).</summary>
    static GameObject Handle(string name) => EngineHost.BuildPrefab(name, root =>
    {
        var rt = root.AddComponent<RectTransform>();
        // Each handle is 150×150 px in the bar.
        rt.sizeDelta = new Vector2(150, 150);
        AddUI<Image>("Color", root.transform);
        var h = root.AddComponent<ObjectUIHandle>();
        h.svgModel = AddUI<SVGImage>("Model", root.transform);
        h.substanceIcon = AddUI<SVGImage>("SubstanceIcon", root.transform);
        root.AddComponent<EventTrigger>();
        var palette = root.AddComponent<ColorPalette>();
        // A 4×4 grid over a 4×4 texture gives one texel per palette cell.
        palette.rows = palette.cols = 4; palette.texture = new Texture2D(4, 4) { name = "palette" };
        h.dragInstantiate = root.AddComponent<UIOnDragInstantiateDragableObject>();
        h.dragInstantiate.colorPalette = palette;
        // The drag component gets the palette and its handle, so a block dragged out of the handle
        // can be coloured from this palette.
        h.dragInstantiate.uiHandle = h;
    });
}
