// Scene 3, the reset scene (ObjectsDestroyer), and scene 4, the level editor; the substance variants the editor switches to.
using System;
using System.IO;
using System.Linq;
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static partial class Host
{
    static void BuildReset() => Add<ObjectsDestroyer>("ObjectsDestroyer");

    /// <summary>Starts the level editor as Unity's editor runs it: in the project folder (whose Assets/Resources it
    /// saves levels to and Resources reads; "lastLoadedLevel" is kept there too), from scene 4.</summary>
    public static void StartLevelEditor(string projectDir)
    {
        Directory.SetCurrentDirectory(projectDir);
        Resources.RootFolder = Path.Combine(projectDir, "Assets", "Resources");
        SceneManager.LoadScene(4);
    }

    /// <summary>Every block and stand shape in all six substances (the levels use only some; the editor switches between them).</summary>
    static void BuildEditorPrefabs()
    {
        foreach (DragableObject shape in Resources.LoadAll<DragableObject>("Dragables/"))
            foreach (string suffix in new[] { "W", "MET", "G", "F", "N", "MAG" })
            {
                string[] p = shape.name.Split('_');
                string variant = string.Join("_", p[0], p[1], p[2], suffix), path = "Dragables/" + p[0] + "/" + p[0] + "_" + p[1] + "/" + variant;
                if (Resources.Load<DragableObject>(path) == null) Resources.Register(path, Block(variant, shape.GetComponent<BoxCollider2D>().size.x));
            }
    }

    // A button template the editor clones (its first child holds the label); its click, wired in the Inspector, passes
    // the button itself to the handler, so a clone's passes the clone.
    static GameObject ButtonTemplate(string name, Transform parent, UnityAction<GameObject> click)
    {
        var b = Inactive(UI(name, parent, typeof(Image), typeof(Button)));
        AddUI<Text>("Text", b.transform);
        UnityEventTools.AddObjectPersistentListener(b.GetComponent<Button>().onClick, click, b);
        return b;
    }

    static void BuildLevelEditor()
    {
        var ground = Resources.Load<GameObject>("Grounds/GroundLevel_Pily");
        UnityEngine.Object.Instantiate(ground).name = ground.name;
        var cam = Obj("Main Camera", null, typeof(Camera), typeof(CameraRescaler));
        cam.tag = "MainCamera";
        cam.transform.position = new Vector3(0, 0, -10);
        cam.GetComponent<Camera>().orthographicSize = 9.6f;
        cam.GetComponent<CameraRescaler>().autocalculateSizeOnStart = false; // the loaded level sets the size
        Obj("EventSystem", null, typeof(EventSystem), typeof(StandaloneInputModule));

        // The editor and its own managers (GameSystems is not here: ObjectsDestroyer removed it on the way in).
        var editor = Add<LevelEditor>("LevelEditor");
        editor.initializeOnAwake = true;
        editor.doNotDestroyOnLoad = false;
        editor.currentLevel = new JSONLevel();
        editor.fixedSVGMaterial = Mat("SVGFix");
        editor.objectsContainer = Obj("Objects").transform;
        editor.avialableCollectableItems = Resources.LoadAll<CollectableItem>("Collectables/").ToList();
        var substances = Add<SubstanceManager>("SubstanceManager", editor.transform);
        substances.initializeOnAwake = true;
        substances.customBlocksColorPalette = ScriptableObject.CreateInstance<SVGColorPalette>();
        substances.customBlocksColorPalette.colors.Add(new Vector4(0, 0, 1, 1));
        foreach (SubstanceType type in Enum.GetValues(typeof(SubstanceType)))
            substances.substanceTemplates.Add(new SubstanceTypeEntry { type = type, template = Template(type) });
        var cameras = Add<CameraManager>("CameraManager", editor.transform); // the blocks' ColorToCube asks it for its camera
        cameras.desRenCam = Add<Camera>("DestructiblesCamera", cameras.transform);
        cameras.desRenCam.enabled = false;
        Add<TouchesManager>("TouchesManager", editor.transform).initializeOnAwake = true;
        Add<Inputs>("Inputs", editor.transform);

        var canvas = UI("Canvas", null, typeof(Canvas)).transform;
        editor.levelNameText = AddUI<Text>("LevelName", canvas);
        Btn("Play", canvas, editor.Play);
        Btn("Blocks", canvas, editor.SwitchToDragables);
        Btn("Grounds", canvas, editor.SwitchToGrounds);
        Btn("Collectables", canvas, editor.SwitchToCollectableItems);
        Btn("CameraPlus", canvas, editor.CameraPlus);
        Btn("CameraMinus", canvas, editor.CameraMinus);
        Btn("ClearAll", canvas, editor.ClearAll);

        // The active-group bar: the handles of the selected group.
        var bar = AddUI<LevelEditorActiveGroupManager>("ActiveGroup", canvas);
        bar.layout = AddUI<ScrollableHorizontalLayout>("Handles", bar.transform);
        bar.container = bar.layout.transform;
        editor.activeGroup = bar.gameObject;

        // The group buttons; a group holds the blocks under Resources "Dragables/<G>/" and their bar handles.
        var groups = AddUI<LevelEditorGroupsManager>("Groups", canvas);
        groups.activeGroupManager = bar;
        groups.container = UI("Buttons", groups.transform).transform;
        groups.buttonTemplate = ButtonTemplate("GroupButton", groups.transform, groups.SetSelectedGroup);
        foreach (var g in Resources.LoadAll<DragableObject>("Dragables/").GroupBy(d => ObjectsNameParser.GetObjectGroup(d)))
            groups.groups.Add(new DragablesGroup { name = g.Key, dragables = g.ToList(), uiHandles = Resources.LoadAll<ObjectUIHandle>("Dragables/" + g.Key + "/").ToList() });
        editor.groupsManager = groups;
        editor.klocki = groups.gameObject;

        var grounds = AddUI<LevelEditorGrounds>("GroundsPanel", canvas);
        grounds.groundsRoot = UI("Buttons", grounds.transform).transform;
        grounds.groundButtonTemplate = ButtonTemplate("GroundButton", grounds.transform, grounds.SwitchGround).GetComponent<Button>();
        grounds.obstaclesRoot = UI("Obstacles", canvas).transform;
        editor.pily = grounds.gameObject;
        editor.activeObjects = grounds.obstaclesRoot.gameObject;

        var collectables = AddUI<LevelEditorCollectableItemsPanel>("CollectablesPanel", canvas);
        collectables.container = UI("Items", collectables.transform).transform;
        collectables.buttonBackground = Art("button");
        editor.collectableObjects = collectables.gameObject;
        foreach (GameObject panel in new[] { editor.pily, editor.activeObjects, editor.collectableObjects }) panel.SetActive(false);
    }
}
