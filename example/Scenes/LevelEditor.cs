// Scene 3, the reset scene (ObjectsDestroyer), and scene 4, the level editor; the editor's "Grounds/" prefabs.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static partial class Host
{
    static void BuildReset() => Add<ObjectsDestroyer>("ObjectsDestroyer");

    /// <summary>Starts the level editor as Unity's editor runs it: in the project folder (whose Assets/Resources it
    /// saves levels to and Resources reads), from scene 4.</summary>
    public static void StartLevelEditor(string projectDir)
    {
        Directory.SetCurrentDirectory(projectDir);
        Resources.RootFolder = Path.Combine(projectDir, "Assets", "Resources");
        SceneManager.LoadScene(4);
    }

    static void BuildEditorPrefabs()
    {
        foreach (string name in new[] { "GroundLevel_Pily", "GroundLevel_Woda" })
            Resources.Register("Grounds/" + name, EngineHost.BuildPrefab(name, g =>
            {
                g.tag = "GROUND_LEVEL";
                g.transform.position = new Vector3(0, -9, 0);
                g.AddComponent<BoxCollider2D>().size = new Vector2(40, 1);
                g.AddComponent<DropDetector>();
            }));
    }

    static Button EditorButton(string label, Transform parent, UnityAction click = null)
    {
        var b = AddUI<Button>(label, parent);
        b.targetGraphic = b.gameObject.AddComponent<Image>();
        AddUI<Text>("Text", b.transform).text = label;
        if (click != null) b.onClick.AddListener(click);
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
        cam.GetComponent<CameraRescaler>().autocalculateSizeOnStart = false;
        Obj("EventSystem", null, typeof(EventSystem), typeof(StandaloneInputModule));

        var editor = Add<LevelEditor>("LevelEditor");
        editor.initializeOnAwake = true;
        editor.doNotDestroyOnLoad = false;
        editor.currentLevel = new JSONLevel();
        editor.fixedSVGMaterial = new Material(Shader.Find("SVG/Fixed"));
        editor.objectsContainer = Obj("Objects").transform;
        editor.avialableCollectableItems = Resources.LoadAll<CollectableItem>("Collectables/").ToList();
        var substances = Add<SubstanceManager>("SubstanceManager", editor.transform);
        substances.initializeOnAwake = true;
        substances.customBlocksColorPalette = ScriptableObject.CreateInstance<SVGColorPalette>();
        substances.customBlocksColorPalette.colors.Add(new Vector4(0.5f, 0.5f, 0, 0));
        foreach (SubstanceType type in Enum.GetValues(typeof(SubstanceType)))
            substances.substanceTemplates.Add(new SubstanceTypeEntry
            {
                type = type,
                template = EngineHost.BuildPrefab("Substance_" + type, g =>
                {
                    if (type == SubstanceType.Glass) g.AddComponent<Substance_Glass>().material = new Material(Shader.Find("SVG/Glass"));
                    else g.AddComponent<Substance>();
                }).GetComponent<Substance>(),
            });
        Add<TouchesManager>("TouchesManager", editor.transform).initializeOnAwake = true;
        Add<Inputs>("Inputs", editor.transform);

        var canvas = UI("Canvas", null, typeof(Canvas)).transform;
        editor.levelNameText = AddUI<Text>("LevelName", canvas);
        EditorButton("Play", canvas, editor.Play);
        EditorButton("Blocks", canvas, editor.SwitchToDragables);
        EditorButton("Grounds", canvas, editor.SwitchToGrounds);
        EditorButton("Collectables", canvas, editor.SwitchToCollectableItems);
        EditorButton("Camera+", canvas, editor.CameraPlus);
        EditorButton("Camera-", canvas, editor.CameraMinus);
        EditorButton("Clear", canvas, editor.ClearAll);

        // The active-group bar: the handles of the selected group.
        var bar = AddUI<LevelEditorActiveGroupManager>("ActiveGroup", canvas);
        bar.layout = AddUI<ScrollableHorizontalLayout>("Handles", bar.transform);
        bar.container = bar.layout.transform;
        editor.activeGroup = bar.gameObject;

        // The group buttons; each group holds the blocks under Resources "Dragables/<G>/" and their bar handles.
        var groups = AddUI<LevelEditorGroupsManager>("Groups", canvas);
        groups.doNotDestroyOnLoad = false;
        groups.activeGroupManager = bar;
        groups.container = UI("Buttons", groups.transform).transform;
        groups.buttonTemplate = EditorButton("GroupButton", groups.transform).gameObject;
        groups.buttonTemplate.SetActive(false);
        foreach (var g in Resources.LoadAll<DragableObject>("Dragables/").GroupBy(d => ObjectsNameParser.GetObjectGroup(d)))
            groups.groups.Add(new DragablesGroup { name = g.Key, dragables = g.ToList(), uiHandles = Resources.LoadAll<ObjectUIHandle>("Dragables/" + g.Key + "/").ToList() });
        editor.groupsManager = groups;
        editor.klocki = groups.gameObject;

        var grounds = AddUI<LevelEditorGrounds>("Grounds", canvas);
        grounds.groundsRoot = UI("Buttons", grounds.transform).transform;
        grounds.groundButtonTemplate = EditorButton("GroundButton", grounds.transform);
        grounds.groundButtonTemplate.gameObject.SetActive(false);
        grounds.obstaclesRoot = UI("Obstacles", canvas).transform;
        editor.pily = grounds.gameObject;
        editor.activeObjects = grounds.obstaclesRoot.gameObject;

        var collectables = AddUI<LevelEditorCollectableItemsPanel>("Collectables", canvas);
        collectables.container = UI("Items", collectables.transform).transform;
        collectables.buttonBackground = Art("button");
        editor.collectableObjects = collectables.gameObject;
        foreach (GameObject panel in new[] { editor.pily, editor.activeObjects, editor.collectableObjects }) panel.SetActive(false);
    }
}
