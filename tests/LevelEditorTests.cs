// The level editor (scene 4): place, edit, save as JSON, play-test; the JSON round trip and the substance cycle.
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class LevelEditorTests
{
    /// <summary>Starts scene 4 in a temporary project folder holding a copy of the Resources, as Unity's editor runs it.</summary>
    static string StartEditor()
    {
        TestHost.Fresh();
        // The copy goes into a fresh temporary folder, so files the tests save never touch the
        // repository's Resources.
        string dir = Directory.CreateTempSubdirectory("editor").FullName, res = Path.Combine(Host.RepoRoot, "src", "Assets", "Resources");
        foreach (string f in Directory.GetFiles(res, "*", SearchOption.AllDirectories))
        {
            string to = Path.Combine(dir, "Assets", "Resources", Path.GetRelativePath(res, f));
            // File.Copy does not create folders, so each target directory is made first. The
            // relative paths keep the Resources layout.
            Directory.CreateDirectory(Path.GetDirectoryName(to));
            File.Copy(f, to);
        }
        Host.StartLevelEditor(dir);
        // Waits, up to the limit of 2, until at least one bar handle exists. The directory is
        // returned so saved files can be read back from it.
        Assert.True(Host.StepUntil(() => Object.FindObjectsOfType<LevelEditorUIHandle>().Length > 0, 2));
        return dir;
    }

    /// <summary>
    /// Matches by name prefix and takes the first handle that matches.
    /// </summary>
    static LevelEditorUIHandle Handle(string shape) => Object.FindObjectsOfType<LevelEditorUIHandle>().First(h => h.name.StartsWith(shape));
    static void Click(GameObject button) => button.GetComponent<Button>().OnPointerClick(new PointerEventData(EventSystem.current));
    /// <summary>
    /// The key is held for one step and released for the next, so one frame sees it down and the
    /// next sees it up.
    /// </summary>
    static void Press(KeyCode key) { Input.SetKey(key, true); EngineHost.Step(); Input.SetKey(key, false); EngineHost.Step(); }

    /// <summary>Presses a bar handle or a star button, drags its object out to world (x, y) and lets it go there.</summary>
    static GameObject Drag(Component from, float x, float y)
    {
        // The drag starts from screen point (540, 50) with Mouse0 held for a step before the
        // pointer events are sent.
        Input.mousePosition = new Vector3(540, 50);
        Input.SetKey(KeyCode.Mouse0, true);
        EngineHost.Step();
        from.GetComponent<EventTrigger>().OnPointerDown(new PointerEventData(EventSystem.current));
        from.GetComponent<EventTrigger>().OnBeginDrag(new PointerEventData(EventSystem.current));
        // This treats screen (540, 960) as world origin at 100 pixels per unit. For example, world
        // (1, -4) becomes screen (640, 560). It matches the 1080×1920 screen size the tests
        // restore.
        Input.mousePosition = new Vector3(540 + x * 100, 960 + y * 100);
        EngineHost.Run(0.1f);
        Input.SetKey(KeyCode.Mouse0, false);
        // A further 0.1 s after release lets the drop settle before the editor's current object is
        // read.
        EngineHost.Run(0.1f);
        return LevelEditor.self.currentDragable;
    }

    // The level's JSON with its numbers to 3 decimals (rotations pass through quaternions).
    static string Rounded(JSONLevel level) => Regex.Replace(JsonUtility.ToJson(level), @"\d+\.\d+", m => System.Math.Round(double.Parse(m.Value, CultureInfo.InvariantCulture), 3).ToString(CultureInfo.InvariantCulture));

    [Fact]
    public void PlaceEditSaveAndPlayTest()
    {
        string dir = StartEditor();
        Assert.Empty(LevelEditor.self.GetAllDragableObjects());
        GameObject block = Drag(Handle("Block_01_S"), 1, -4);
        Assert.True(new Vector3(1, -4, 0) == block.transform.position);
        // The keys and the right-click below must leave the block as Block_01_S_G, turned 45
        // degrees and flipped on x only, as the saved entry checks further down.
        Press(KeyCode.Alpha2);
        // This is screen (640, 560), which by Drag's mapping is world (1, -4), over the block
        // placed above.
        Input.mousePosition = new Vector3(640, 560);
        Press(KeyCode.Mouse1);
        Press(KeyCode.R); Press(KeyCode.E); Press(KeyCode.E);
        Press(KeyCode.H);
        Click(GameObject.Find("Stand"));
        EngineHost.Step();
        Drag(Handle("Stand_01_L"), 0, -7);
        Press(KeyCode.Alpha7);
        Press(KeyCode.V);
        // A second stand is placed and then deleted, so only one stand may be saved.
        GameObject removed = Drag(Handle("Stand_01_L"), 0, 2);
        Press(KeyCode.Delete);
        Assert.True(removed == null);
        Click(GameObject.Find("Block"));
        EngineHost.Step();
        Drag(Handle("Block_02_M"), -2, -4);
        Click(GameObject.Find("Collectables"));
        Drag(GameObject.Find("Star").transform, 2, 0);
        Click(GameObject.Find("Grounds"));
        Click(GameObject.Find("GroundLevel_Woda"));

        // The name set before Play decides the file name, editor_test.json, in the temporary
        // project.
        LevelEditor.self.currentLevel.name = "editor_test";
        Click(GameObject.Find("Play"));
        JSONLevel saved = JSONLevel.LoadFromFile(Path.Combine(dir, "Assets", "Resources", "JSONLevels", "editor_test.json"));
        // The entries are expected in the order the blocks were placed.
        Assert.Equal(new[] { "Block_01_S_G", "Block_02_M_G" }, saved.dragableObjectEntries.Select(e => e.name));
        LevelObjectEntry b = saved.dragableObjectEntries[0], s = Assert.Single(saved.standEntries);
        Assert.Equal(("Block_01_S_G", 45f, true, false), (b.name, Mathf.Round(b.rotation.z), b.flipX, b.flipY));
        Assert.Equal(("Stand_01_L_MET", false, true), (s.name, s.flipX, s.flipY));
        LevelObjectEntry star = Assert.Single(saved.collectableEntries);
        Assert.True(star.name == "Star" && star.position == new Vector3(2, 0, 0));
        Assert.Equal("GroundLevel_Woda", saved.ground.name);

        Assert.True(Host.StepUntil(() => Host.ActiveScene == "LevelLoader" && LevelManager.findSelf?.loadedLevel == "editor_test", 5));
        // In the loaded level, the two saved blocks become the two handles on the objects bar.
        Assert.Equal(2, GameUI.findSelf.objectsBar.objectsRoot.GetComponentsInChildren<ObjectUIHandle>(true).Length);
        Assert.Equal("Stand_01_L_MET", Object.FindObjectOfType<Stand>().name);

        Click(GameUI.findSelf.editorButton);
        Assert.True(Host.StepUntil(() => Host.ActiveScene == "LevelEditor" && LevelEditor.self?.GetAllStands().Length == 1, 5));
        var reloaded = new JSONLevel { name = saved.name, cameraSize = saved.cameraSize };
        reloaded.CaptureFromLevelEditor();
        // Capturing the editor again after the round trip through the LevelLoader must give the
        // saved JSON to 3 decimals.
        Assert.Equal(Rounded(saved), Rounded(reloaded));
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void LoadedLevelIsCapturedAsSaved()
    {
        StartEditor();
        var level = new JSONLevel { name = "roundtrip", cameraSize = 12 };
        level.standEntries.Add(new LevelObjectEntry { name = "Stand_01_L_MET", position = new Vector3(0, -7, 0), rotation = new Vector3(0, 0, 90), flipX = true });
        level.dragableObjectEntries.Add(new LevelObjectEntry { name = "Block_02_M_N", position = new Vector3(2, -3, 0), flipY = true });
        level.ground = new LevelObjectEntry { name = "GroundLevel_Trawa", position = new Vector3(0, -12, 0) };
        string path = "Assets/Resources/JSONLevels/roundtrip.json";
        level.SaveToFile(path);
        LevelEditor.self.LoadLevel(path);
        EngineHost.Step();
        // The capture takes its camera size from the caller, so the live camera's size is passed
        // in.
        var captured = new JSONLevel { name = "roundtrip", cameraSize = Camera.main.orthographicSize };
        captured.CaptureFromLevelEditor();
        Assert.Equal(Rounded(level), Rounded(captured));
        // Both the capture and the file read back must match the level as it was written.
        Assert.Equal(Rounded(level), Rounded(JSONLevel.LoadFromFile(path)));
    }

    [Fact]
    public void OnATallScreenLoadingALevelAgainLeavesTheCameraWhereItWas()
    {
        StartEditor();
        string path = "Assets/Resources/JSONLevels/tall.json";
        new JSONLevel { name = "tall", cameraSize = 12, ground = new LevelObjectEntry { name = "GroundLevel_Trawa" } }.SaveToFile(path);
        System.Reflection.PropertyInfo width = typeof(Screen).GetProperty("width"), height = typeof(Screen).GetProperty("height");
        // These values give a tall aspect. The finally block restores 1080×1920, which Drag's
        // screen mapping relies on.
        width.SetValue(null, 1125); height.SetValue(null, 2436); // ScreenManager.IsIPhoneXAspect
        try
        {
            LevelEditor.self.LoadLevel(path);
            Vector3 placed = Camera.main.transform.position;
            LevelEditor.self.LoadLevel(path);
            // A second load of the same level must not shift the camera again, so the tall-screen
            // placement must not build up.
            Assert.Equal(placed, Camera.main.transform.position);
        }
        finally { width.SetValue(null, 1080); height.SetValue(null, 1920); }
    }

    [Fact]
    public void SubstancesCycleOnRightClickAndNumberKeys()
    {
        StartEditor();
        Drag(Handle("Block_01_S"), 0, -7);
        Press(KeyCode.Alpha1);
        Press(KeyCode.Alpha7);
        Press(KeyCode.R);
        var seen = new System.Collections.Generic.List<string>();
        for (int i = 0; i < 6; i++)
        {
            Press(KeyCode.Mouse1);
            seen.Add(ObjectsNameParser.GetObjectSubstance(LevelEditor.self.currentDragable.name));
        }
        // Six right-clicks must pass through the substances in this order.
        Assert.Equal(new[] { "MET", "G", "F", "N", "MAG", "W" }, seen);
        Press(KeyCode.Alpha4);
        GameObject block = LevelEditor.self.currentDragable;
        // Alpha4 must leave the block with substance F, the tag "Stand" and a 315 degree turn.
        Assert.Equal(("Block_01_S_F", "Stand"), (block.name, block.tag));
        Assert.Equal(315, block.transform.eulerAngles.z, 3);
        // Exactly one Substance component may belong to the block after all these changes.
        Assert.Single(Object.FindObjectsOfType<Substance>(), x => x.gameObject == block);
    }
}
