// Stand-in for the Unity engine's services: Debug, Application, Screen, SystemInfo, Input, PlayerPrefs (kept in a file),
// JsonUtility (handing on to System.Text.Json), Resources (files under the Resources folder and assets the host registers),
// the inspector attributes, and the Android Java bridge (which only answers on Android).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
    public enum LogType { Error, Assert, Warning, Log, Exception }
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }

    public static class Debug
    {
        static void Write(LogType type, object message)
        {
            string text = message?.ToString() ?? "Null";
            Console.WriteLine(type == LogType.Log ? text : type + ": " + text);
            Application.Raise(text, type);
        }
        public static void Log(object message) => Write(LogType.Log, message);
        public static void LogWarning(object message) => Write(LogType.Warning, message);
        public static void LogError(object message) => Write(LogType.Error, message);
        public static void LogException(Exception e) => Write(LogType.Exception, e);
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        /// <summary>
        /// Listeners always get an empty stack trace here, where Unity passes the call stack as
        /// text.
        /// </summary>
        internal static void Raise(string text, LogType type) => logMessageReceived?.Invoke(text, "", type);
        public static string version = "1.0";
        public static RuntimePlatform platform => EngineHost.Platform;
        /// <summary>
        /// Fixed true in this stub; in Unity it is false while editor code runs outside play mode.
        /// </summary>
        public static bool isPlaying => true;
        public static int targetFrameRate = -1;
        public static string dataPath = "Assets";
        /// <summary>
        /// Only logs the address, where Unity hands it to the system to open.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("Application.OpenURL: " + url);
    }

    public static class Screen
    {
        /// <summary>
        /// Width and height stay at 1080 by 1920 here, where Unity reports the current window or
        /// display size.
        /// </summary>
        public static int width { get; private set; } = 1080;
        public static int height { get; private set; } = 1920;
    }

    public static class SystemInfo
    {
        /// <summary>
        /// Taken from the memory the .NET runtime reports as available to the process, shifted
        /// right by 20 into megabytes (8 GiB gives 8192), where Unity reports the device's physical
        /// memory.
        /// </summary>
        public static int systemMemorySize => (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes >> 20);
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
        public float pressure { get; set; }
        public float radius { get; set; }
        public float radiusVariance { get; set; }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127, UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        Mouse0 = 323, Mouse1, Mouse2
    }

    /// <summary>Input as the host sets it: mouse, keys and touches; the Down/Up edges last one frame.</summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        static Touch[] touchList = new Touch[0];
        public static Vector3 mousePosition { get; set; }
        public static Vector2 mouseScrollDelta { get; set; }
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);
        public static int touchCount => touchList.Length;
        public static Touch[] touches => (Touch[])touchList.Clone();

        /// <summary>The host presses or releases a key or mouse button (KeyCode.Mouse0 + button).</summary>
        public static void SetKey(KeyCode key, bool pressed)
        {
            if (pressed && held.Add(key)) down.Add(key);
            if (!pressed && held.Remove(key)) up.Add(key);
        }
        /// <summary>The host sets the touches of this frame.</summary>
        public static void SetTouches(params Touch[] current) { touchList = current ?? new Touch[0]; }
        internal static void EndFrame() { down.Clear(); up.Clear(); mouseScrollDelta = Vector2.zero; }
        internal static void Reset() { held.Clear(); EndFrame(); touchList = new Touch[0]; mousePosition = Vector3.zero; }
    }

    /// <summary>PlayerPrefs kept in a file (PlayerPrefs.FilePath, set by the host), written on every change.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string[]> values = new Dictionary<string, string[]>();
        static string filePath;
        public static string FilePath
        {
            get => filePath;
            set
            {
                filePath = value;
                values = value != null && File.Exists(value) && new FileInfo(value).Length > 0 ? JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(value)) : new Dictionary<string, string[]>();
            }
        }
        static void Set(string key, string type, string value) { values[key] = new[] { type, value }; Save(); }
        static string Get(string key, string type) => values.TryGetValue(key, out string[] v) && v[0] == type ? v[1] : null;
        public static void SetInt(string key, int value) => Set(key, "i", value.ToString(System.Globalization.CultureInfo.InvariantCulture));
        public static void SetFloat(string key, float value) => Set(key, "f", value.ToString("R", System.Globalization.CultureInfo.InvariantCulture));
        public static void SetString(string key, string value) => Set(key, "s", value);
        public static int GetInt(string key, int defaultValue = 0) { string v = Get(key, "i"); return v != null ? int.Parse(v, System.Globalization.CultureInfo.InvariantCulture) : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0) { string v = Get(key, "f"); return v != null ? float.Parse(v, System.Globalization.CultureInfo.InvariantCulture) : defaultValue; }
        public static string GetString(string key, string defaultValue = "") => Get(key, "s") ?? defaultValue;
        public static bool HasKey(string key) => values.ContainsKey(key);
        public static void DeleteAll() { values.Clear(); Save(); }
        /// <summary>
        /// With no FilePath nothing is written and values last only as long as the process, unlike
        /// Unity's, which persist on the device.
        /// </summary>
        public static void Save() { if (filePath != null) File.WriteAllText(filePath, JsonSerializer.Serialize(values)); }
    }

    /// <summary>JsonUtility on System.Text.Json: public fields and [SerializeField] private ones, no properties.</summary>
    public static class JsonUtility
    {
        static readonly JsonSerializerOptions plain = Options(false), pretty = Options(true);
        static JsonSerializerOptions Options(bool indented)
        {
            var resolver = new DefaultJsonTypeInfoResolver();
            resolver.Modifiers.Add(info =>
            {
                if (info.Kind != JsonTypeInfoKind.Object) return;
                info.Properties.Clear();
                foreach (FieldInfo f in Cloner.SerializedFields(info.Type))
                {
                    // Fields holding engine objects are left out entirely, where Unity writes each
                    // as an instance ID.
                    if (typeof(Object).IsAssignableFrom(f.FieldType)) continue;
                    JsonPropertyInfo p = info.CreateJsonPropertyInfo(f.FieldType, f.Name);
                    p.Get = f.GetValue;
                    p.Set = f.SetValue;
                    info.Properties.Add(p);
                }
            });
            return new JsonSerializerOptions { TypeInfoResolver = resolver, WriteIndented = indented, NumberHandling = System.Text.Json.Serialization.JsonNumberHandling.AllowNamedFloatingPointLiterals };
        }
        public static string ToJson(object obj) => ToJson(obj, false);
        public static string ToJson(object obj, bool prettyPrint) => obj == null ? "" : JsonSerializer.Serialize(obj, obj.GetType(), prettyPrint ? pretty : plain);
        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
        public static object FromJson(string json, Type type) => JsonSerializer.Deserialize(json, type, plain);
    }

    public class TextAsset : Object
    {
        readonly string content;
        public TextAsset() : this("") { }
        public TextAsset(string text) { content = text; }
        public string text => content;
        public override string ToString() => content;
    }

    /// <summary>Resources: text files under Resources folder (RootFolder, set by the host) load as TextAssets;
    /// other assets (prefabs, sprites, clips) are those the host registers under their Resources path.</summary>
    public static class Resources
    {
        internal static readonly List<KeyValuePair<string, Object>> registered = new List<KeyValuePair<string, Object>>();
        public static string RootFolder = Path.Combine("Assets", "Resources");

        /// <summary>The host registers an asset under its path, as it would stand under a Resources folder.</summary>
        public static void Register(string path, Object asset) => registered.Add(new KeyValuePair<string, Object>(path, asset));

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        public static Object Load(string path) => Load(path, typeof(Object));
        public static Object Load(string path, Type type) => Find(path, type, false).FirstOrDefault();
        public static T[] LoadAll<T>(string path) where T : Object => Find(path, typeof(T), true).Cast<T>().ToArray();
        /// <summary>
        /// The operation is already finished and nothing is unloaded, where Unity frees
        /// unreferenced assets over later frames.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { var op = new AsyncOperation(); op.Finish(); return op; }

        static IEnumerable<Object> Find(string path, Type type, bool all)
        {
            path = path.Trim('/');
            string folder = path.Length == 0 ? "" : path + "/";
            foreach (var r in registered)
                if ((all ? r.Key.StartsWith(folder, StringComparison.OrdinalIgnoreCase) || path.Length == 0 : string.Equals(r.Key, path, StringComparison.OrdinalIgnoreCase)) && type.IsInstanceOfType(AsType(r.Value, type)))
                    yield return AsType(r.Value, type);
            if (!type.IsAssignableFrom(typeof(TextAsset))) yield break;
            string dir = Path.Combine(RootFolder, Path.GetDirectoryName(path) ?? "");
            if (all) dir = Path.Combine(RootFolder, path);
            if (!Directory.Exists(dir)) yield break;
            var files = all ? Directory.GetFiles(dir, "*", SearchOption.AllDirectories)
                            : Directory.GetFiles(dir, Path.GetFileName(path) + ".*");
            foreach (string f in files.Where(f => !f.EndsWith(".meta")).OrderBy(f => f, StringComparer.Ordinal))
                yield return new TextAsset(File.ReadAllText(f)) { name = Path.GetFileNameWithoutExtension(f) };
        }

        static Object AsType(Object asset, Type type) => asset is GameObject go && typeof(Component).IsAssignableFrom(type) ? go.GetComponent(type) : asset;
    }

    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args) { Check(); }
        protected static void Check() { if (Application.platform != RuntimePlatform.Android) throw new Exception("AndroidJavaObject is only available on Android"); }
        /// <summary>
        /// Logs the method name and returns default(T), where Unity invokes the Java method through
        /// JNI and returns its result.
        /// </summary>
        public T Call<T>(string methodName, params object[] args) { Debug.Log("Android call: " + methodName); return default(T); }
        public T GetStatic<T>(string fieldName) { Debug.Log("Android field: " + fieldName); return (T)(object)new AndroidJavaObject("java.lang.Object"); }
        /// <summary>
        /// Does nothing here, where Unity releases the Java reference the object holds.
        /// </summary>
        public void Dispose() { }
    }
    public class AndroidJavaClass : AndroidJavaObject { public AndroidJavaClass(string className) : base(className) { } }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class HeaderAttribute : Attribute { public readonly string header; public HeaderAttribute(string header) { this.header = header; } }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class SpaceAttribute : Attribute { public SpaceAttribute(float height) { } }
    [AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Field)] public class TextAreaAttribute : Attribute { public TextAreaAttribute() { } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class CreateAssetMenuAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }
}
