// The engine host's part, shared by the example program and the tests: it points the stand-ins at the project's
// Resources folder and a prefs file, registers the scenes by build index and the prefabs under their Resources paths,
// loads scene 0 and steps the frame loop. The scene and prefab builders (Scenes/) are the one place that builds scenes.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

public static partial class Host
{
    public static string RepoRoot
    {
        get
        {
            for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
                if (Directory.Exists(Path.Combine(dir.FullName, "src", "Assets", "Resources"))) return dir.FullName;
            return Directory.GetCurrentDirectory();
        }
    }

    /// <summary>A fresh engine: the Resources folder, the prefs file and the cloud file (by default beside it, with the
    /// extension .cloud; both kept between runs), the scenes and the prefabs.</summary>
    public static void Setup(string prefsFile, string cloudFile = null)
    {
        EngineHost.Reset();
        Application.dataPath = Path.Combine(RepoRoot, "src", "Assets");
        Directory.SetCurrentDirectory(Path.Combine(RepoRoot, "src")); // the project folder, Unity's current directory
        Resources.RootFolder = Path.Combine(Application.dataPath, "Resources");
        PlayerPrefs.FilePath = prefsFile;
        VoxelBusters.NativePlugins.NPBinding.CloudServices.FilePath = cloudFile ?? Path.ChangeExtension(prefsFile, ".cloud");
        BuildPrefabs();
        BuildEditorPrefabs();
        EngineHost.RegisterScene(0, "Preloader", BuildPreloader);
        EngineHost.RegisterScene(1, "MainMenu", BuildMainMenu);
        EngineHost.RegisterScene(2, "LevelLoader", BuildLevelLoader);
        EngineHost.RegisterScene(3, "Reset", BuildReset);
        EngineHost.RegisterScene(4, "LevelEditor", BuildLevelEditor);
        EngineHost.RegisterScene(5, "Balance", BuildBalance);
    }

    /// <summary>Loads scene 0, as the engine does at start.</summary>
    public static void Boot() => SceneManager.LoadScene(0);

    /// <summary>Steps frames until the condition holds; false if it did not within the given game seconds.</summary>
    public static bool StepUntil(Func<bool> done, float maxSeconds = 30)
    {
        for (float t = 0; t < maxSeconds; t += 1 / 60f)
        {
            if (done()) return true;
            EngineHost.Step();
        }
        return done();
    }

    public static string ActiveScene => SceneManager.GetActiveScene().name;

    // ---- building blocks for the scene and prefab builders ----

    public static GameObject Obj(string name, Transform parent = null, params Type[] components)
    {
        var go = new GameObject(name, components);
        if (parent != null) go.transform.SetParent(parent, false);
        return go;
    }

    public static T Add<T>(string name, Transform parent = null) where T : Component => Obj(name, parent, typeof(T)).GetComponent<T>();

    /// <summary>A UI object (with a RectTransform) of the given size.</summary>
    public static GameObject UI(string name, Transform parent, params Type[] components)
    {
        var go = Obj(name, parent, typeof(RectTransform));
        foreach (Type t in components) go.AddComponent(t);
        return go;
    }

    public static T AddUI<T>(string name, Transform parent) where T : Component => UI(name, parent, typeof(T)).GetComponent<T>();

    /// <summary>Missing art: a blank 4x4 placeholder sprite.</summary>
    public static Sprite Art(string name) { var s = Sprite.Create(new Texture2D(4, 4) { name = name }, new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f), 4); s.name = name; return s; }

    /// <summary>Missing sound: a silent clip of the given length.</summary>
    public static AudioClip Clip(string name, float seconds = 1) => AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);
}
