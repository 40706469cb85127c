// Stand-in for the Unity engine's rendering, animation and audio types. Nothing is drawn or played: these objects keep
// what the scripts set on them (sprites, colours, materials, clips) and do the plain maths of cameras and textures.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

    public class Shader : Object
    {
        /// <summary>
        /// Always returns a new shader with the given name; Unity returns null when no shader of
        /// that name is found.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> props = new Dictionary<string, object>();
        public Shader shader;
        public Texture mainTexture;
        public Vector2 mainTextureOffset, mainTextureScale = Vector2.one;
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source) { shader = source.shader; mainTexture = source.mainTexture; props = new Dictionary<string, object>(source.props); name = source.name; }
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public void SetColor(string name, Color value) => props[name] = value;
        public Color GetColor(string name) => props.TryGetValue(name, out object v) ? (Color)v : Color.white;
        public void SetFloat(string name, float value) => props[name] = value;
        public float GetFloat(string name) => props.TryGetValue(name, out object v) ? (float)v : 0;
        public void SetVector(string name, Vector4 value) => props[name] = value;
        public void SetTexture(string name, Texture value) => props[name] = value;
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        Color[] pixels;
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) { base.width = width; base.height = height; pixels = new Color[width * height]; }
        /// <summary>
        /// Always RGBA32: the format and mipChain given to the constructor are ignored, where Unity
        /// keeps the requested format.
        /// </summary>
        public TextureFormat format => TextureFormat.RGBA32;
        /// <summary>
        /// Out-of-range coordinates are always clamped to the edge; Unity clamps or repeats them by
        /// the texture's wrap mode, which is Repeat by default.
        /// </summary>
        public Color GetPixel(int x, int y) => pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)];
        /// <summary>
        /// No blending: it reads the one pixel at the truncated coordinates, so u = 0.99 on a
        /// 4-wide texture reads x = 3, unlike Unity's bilinear filter.
        /// </summary>
        public Color GetPixelBilinear(float u, float v) => GetPixel((int)(u * width), (int)(v * height));
        public void SetPixel(int x, int y, Color color) { if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = color; }
        public Color[] GetPixels() => (Color[])pixels.Clone();
        public void SetPixels(Color[] colors) => pixels = (Color[])colors.Clone();
        public void Apply() { }
        /// <summary>Reads from the active render texture (what the cameras drew, here its clear colour).</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            RenderTexture rt = RenderTexture.active;
            for (int y = 0; y < (int)source.height; y++)
                for (int x = 0; x < (int)source.width; x++)
                    SetPixel(destX + x, destY + y, rt != null ? rt.GetPixel((int)source.x + x, (int)source.y + y) : Color.black);
        }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active;
        internal Texture2D contents;
        public int depth;
        public RenderTexture(int width, int height, int depth) { base.width = width; base.height = height; this.depth = depth; contents = new Texture2D(width, height); }
        internal Color GetPixel(int x, int y) => contents.GetPixel(x, y);
    }

    public static class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest)
        {
            if (dest == null) return;
            for (int y = 0; y < dest.height; y++)
                for (int x = 0; x < dest.width; x++)
                    dest.contents.SetPixel(x, y, source is Texture2D t ? t.GetPixel(x * t.width / dest.width, y * t.height / dest.height) : source is RenderTexture r ? r.GetPixel(x * r.width / dest.width, y * r.height / dest.height) : Color.black);
        }
        /// <summary>
        /// The material is ignored, so this is a plain resampled copy; Unity draws the source
        /// through the material's shader.
        /// </summary>
        public static void Blit(Texture source, RenderTexture dest, Material mat) => Blit(source, dest);
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100;
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) =>
            new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), pixelsPerUnit = pixelsPerUnit, name = texture != null ? texture.name : "" };
    }

    public class Mesh : Object
    {
    }

    public class Renderer : Component
    {
        [SerializeField] bool m_Enabled = true;
        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        public Material sharedMaterial;
        Material instance;
        public Material material { get => instance ?? (instance = sharedMaterial != null ? new Material(sharedMaterial) : null); set { sharedMaterial = value; instance = null; } }
        public int sortingOrder;
        public string sortingLayerName = "Default";
        public int sortingLayerID;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class MeshRenderer : Renderer
    {
    }

    public class ParticleSystem : Component
    {
    }

    /// <summary>Orthographic camera maths for a 2D game (rotation is not taken into account).</summary>
    public class Camera : Behaviour
    {
        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));
        public float orthographicSize = 5;
        public float farClipPlane = 1000;
        public Color backgroundColor = Color.black;
        public int cullingMask = -1;
        public RenderTexture targetTexture;
        float aspectValue = -1;
        public float aspect { get => aspectValue > 0 ? aspectValue : (float)pixelWidth / pixelHeight; set => aspectValue = value; }
        public bool forceIntoRenderTexture;
        public RenderTexture activeTexture => targetTexture;
        public int pixelWidth => targetTexture != null ? targetTexture.width : Screen.width;
        public int pixelHeight => targetTexture != null ? targetTexture.height : Screen.height;
        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            Vector3 p = transform.position;
            return new Vector3(p.x + (v.x - 0.5f) * 2 * orthographicSize * aspect, p.y + (v.y - 0.5f) * 2 * orthographicSize, p.z + v.z);
        }
        public Vector3 WorldToViewportPoint(Vector3 w)
        {
            Vector3 p = transform.position;
            return new Vector3((w.x - p.x) / (2 * orthographicSize * aspect) + 0.5f, (w.y - p.y) / (2 * orthographicSize) + 0.5f, w.z - p.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 s) => ViewportToWorldPoint(new Vector3(s.x / pixelWidth, s.y / pixelHeight, s.z));
        public Vector3 WorldToScreenPoint(Vector3 w) { Vector3 v = WorldToViewportPoint(w); return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z); }
        /// <summary>Draws nothing but the clear colour into the target texture.</summary>
        public void Render()
        {
            if (targetTexture == null) return;
            for (int y = 0; y < targetTexture.height; y++) for (int x = 0; x < targetTexture.width; x++) targetTexture.contents.SetPixel(x, y, backgroundColor);
        }
    }

    public class Canvas : Behaviour
    {
        public RenderMode renderMode;
        public Camera worldCamera;
        public int sortingOrder;
        public string sortingLayerName = "Default";
        public static void ForceUpdateCanvases() { }
    }

    public static class Gizmos
    {
        public static Color color = Color.white;
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }

    public sealed class GUILayoutOption { }
    public static class GUILayout
    {
        public static GUILayoutOption Width(float width) => new GUILayoutOption();
        public static GUILayoutOption Height(float height) => new GUILayoutOption();
        public static void Box(string text, params GUILayoutOption[] options) { }
        /// <summary>
        /// Never reports a click, unlike Unity's button, which returns true on the frame it is
        /// clicked.
        /// </summary>
        public static bool Button(string text, params GUILayoutOption[] options) => false;
    }

    /// <summary>Keeps the state asked for; nothing animates.</summary>
    public class Animator : Behaviour
    {
        public string currentState { get; private set; }
        /// <summary>
        /// Stores the hash as decimal text, so the fullPathHash read back is that text's hash code
        /// (Play(42, …) gives "42".GetHashCode()), not the state's path hash as in Unity.
        /// </summary>
        public void Play(int stateNameHash, int layer, float normalizedTime) => currentState = stateNameHash.ToString();
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { fullPathHash = (currentState ?? "").GetHashCode() };
    }

    public struct AnimatorStateInfo { public int fullPathHash { get; internal set; } }

    public class AudioClip : Object
    {
        public float length { get; private set; }
        public int samples { get; private set; }
        public int frequency { get; private set; }
        public int channels { get; private set; }
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency, length = (float)lengthSamples / frequency };
    }

    /// <summary>Plays for the clip's length of unscaled time; nothing is heard.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool loop;
        float startedAt = -1;
        public bool isPlaying => startedAt >= 0 && clip != null && (loop || Time.unscaledTime - startedAt < clip.length);
        public void Play() => startedAt = Time.unscaledTime;
        public void Stop() => startedAt = -1;
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
        /// <summary>
        /// Creates nothing; Unity makes a temporary game object with an AudioSource that destroys
        /// itself after the clip.
        /// </summary>
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { }
    }

    public class AudioListener : Behaviour
    {
        public static float volume = 1;
    }
}

namespace UnityEngine.Rendering
{
    public class SortingGroup : Behaviour
    {
        public int sortingOrder;
    }
}
