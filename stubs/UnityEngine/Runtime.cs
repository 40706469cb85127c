// Stand-in for the Unity engine's player loop: the host (example/ or a test) steps frames through EngineHost;
// it drives the MonoBehaviour messages, coroutines, delayed Destroy, scene loading and Time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal int frame;
        internal float until;
        internal bool done;
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        public bool allowSceneActivation = true;
        public event Action<AsyncOperation> completed;
        internal void Finish() { progress = 1; isDone = true; completed?.Invoke(this); }
    }

    public static class Time
    {
        internal static float timeValue, delta, unscaledTimeValue, unscaledDelta;
        internal static bool inFixed;
        public static float timeScale = 1;
        public static float fixedDeltaTime = 0.02f;
        public static float maximumDeltaTime = 0.3333333f;
        public static int frameCount { get; internal set; }
        /// <summary>
        /// Inside FixedUpdate this still returns the frame's time, already advanced by the whole
        /// frame delta; Unity returns fixedTime there, the time of that fixed step.
        /// </summary>
        public static float time => timeValue;
        public static float deltaTime => inFixed ? fixedDeltaTime : delta;
        /// <summary>
        /// Returns the raw frame delta with no smoothing, unlike Unity, which averages it over
        /// recent frames.
        /// </summary>
        public static float smoothDeltaTime => delta;
        public static float unscaledTime => unscaledTimeValue;
        public static float unscaledDeltaTime => unscaledDelta;
    }

    /// <summary>The host's side of the engine: the example program and the tests register scenes and assets and step frames here.</summary>
    public static class EngineHost
    {
        public static RuntimePlatform Platform = RuntimePlatform.Android;
        /// <summary>Exceptions thrown by scripts, logged as Unity logs them.</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, float>> toDestroy = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        static float fixedAccumulator;
        // What a plug-in delivers on a later frame (an ad is closed after it was shown), run at the start of the next Step.
        static readonly List<Action> nextFrame = new List<Action>();
        internal static void NextFrame(Action action) => nextFrame.Add(action);

        /// <summary>Registers the builder of a scene (called when the scene loads, to create its objects).</summary>
        public static void RegisterScene(int buildIndex, string name, Action build) => SceneManager.registered[buildIndex] = new KeyValuePair<string, Action>(name, build);

        /// <summary>Builds a prefab asset: objects made inside build() belong to no scene and never wake.</summary>
        public static GameObject BuildPrefab(string name, Action<GameObject> build)
        {
            SceneData before = SceneManager.creatingIn;
            SceneManager.creatingIn = SceneManager.prefabScene;
            try { var root = new GameObject(name); build?.Invoke(root); return root; }
            finally { SceneManager.creatingIn = before; }
        }

        // As Unity's SendMouseEvents (before Update): a left press sends OnMouseDown to the object of the nearest 2D collider
        // under the mouse (its body's object if it has a Rigidbody2D).
        static void SendMouseEvents()
        {
            if (!Input.GetMouseButtonDown(0) || !(Camera.main is Camera cam)) return;
            Collider2D hit = Physics2D.OverlapPointAll(cam.ScreenToWorldPoint(Input.mousePosition), cam.cullingMask & Physics2D.DefaultRaycastLayers).OrderBy(c => c.transform.position.z).FirstOrDefault();
            if (hit == null) return;
            GameObject target = hit.attachedRigidbody != null ? hit.attachedRigidbody.gameObject : hit.gameObject;
            // Only OnMouseDown is sent; Unity's OnMouseUp, OnMouseDrag, OnMouseEnter, OnMouseExit,
            // OnMouseOver and OnMouseUpAsButton never arrive in this stub.
            foreach (MonoBehaviour b in target.GetComponents<MonoBehaviour>()) Send(b, "OnMouseDown");
        }

        /// <summary>Runs one frame of the player loop.</summary>
        public static void Step(float dt = 1 / 60f)
        {
            Time.frameCount++;
            Time.unscaledTimeValue += dt; Time.unscaledDelta = dt;
            Time.delta = Math.Min(dt, Time.maximumDeltaTime) * Time.timeScale; Time.timeValue += Time.delta;
            SceneManager.ProcessPending();
            Action[] later = nextFrame.ToArray(); nextFrame.Clear();
            foreach (Action a in later) try { a(); } catch (Exception e) { LogException(e); }
            for (int pass = 0; pass < 4; pass++)
            {
                var toStart = Active().Where(b => !b.started).ToList();
                if (toStart.Count == 0) break;
                foreach (MonoBehaviour b in toStart) if (!b.started && Runs(b)) { b.started = true; Send(b, "Start"); }
            }
            fixedAccumulator += Time.delta;
            while (fixedAccumulator >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                Time.inFixed = true;
                foreach (MonoBehaviour b in Active()) if (Runs(b)) Send(b, "FixedUpdate");
                Resume(c => c.wait is WaitForFixedUpdate);
                Time.inFixed = false;
            }
            SendMouseEvents();
            foreach (MonoBehaviour b in Active()) if (Runs(b) && b.started) Send(b, "Update");
            Resume(c => c.frame < Time.frameCount && IsReady(c));
            foreach (MonoBehaviour b in Active()) if (Runs(b) && b.started) Send(b, "LateUpdate");
            Resume(c => c.wait is WaitForEndOfFrame);
            Input.EndFrame();
            foreach (var d in toDestroy.ToArray()) if (d.Value <= Time.time) { toDestroy.Remove(d); DestroyNow(d.Key); }
        }

        /// <summary>Steps frames for the given seconds of game time.</summary>
        public static void Run(float seconds, float dt = 1 / 60f) { for (float t = 0; t < seconds; t += dt) Step(dt); }

        /// <summary>Delivers what the physics would: a contact between two colliders (OnCollisionEnter2D/Stay2D/Exit2D on both sides).</summary>
        public static void Collide(Collider2D a, Collider2D b, string phase = "Enter")
        {
            SendPhysics(a, "OnCollision" + phase + "2D", new Collision2D(b, a));
            SendPhysics(b, "OnCollision" + phase + "2D", new Collision2D(a, b));
        }

        /// <summary>Delivers what the physics would: one collider entering (or staying in, leaving) a trigger (OnTrigger*2D on both sides).</summary>
        public static void Trigger(Collider2D a, Collider2D b, string phase = "Enter")
        {
            SendPhysics(a, "OnTrigger" + phase + "2D", b);
            SendPhysics(b, "OnTrigger" + phase + "2D", a);
        }

        static void SendPhysics(Collider2D self, string message, object arg)
        {
            if (!self || !self.gameObject.activeInHierarchy) return;
            var targets = new List<GameObject> { self.gameObject };
            Rigidbody2D body = self.attachedRigidbody;
            if (body != null && body.gameObject != self.gameObject) targets.Add(body.gameObject);
            foreach (GameObject g in targets)
                foreach (MonoBehaviour b in g.GetComponents<MonoBehaviour>()) Send(b, message, arg); // disabled ones too, as in Unity
        }

        /// <summary>Destroys every object and forgets every scene, asset and coroutine (a fresh engine, for the next test).</summary>
        public static void Reset()
        {
            foreach (MonoBehaviour b in behaviours.ToArray()) if (b.onEnableCalled && !b.destroyed) { b.onEnableCalled = false; Send(b, "OnDisable"); } // unsubscribes static events, as on quit
            foreach (GameObject g in GameObject.live.ToArray()) { g.destroyed = true; foreach (Component c in g.components) c.destroyed = true; }
            GameObject.live.Clear(); behaviours.Clear(); coroutines.Clear(); toDestroy.Clear(); nextFrame.Clear(); Exceptions.Clear();
            SceneManager.Reset(); Resources.registered.Clear(); Input.Reset();
            Time.timeScale = 1; Time.fixedDeltaTime = 0.02f; Time.frameCount = 0; Time.timeValue = Time.unscaledTimeValue = 0; fixedAccumulator = 0;
            // the plug-ins' process-wide state: the cloud store, game services, ad SDKs, the store's test switch
            VoxelBusters.NativePlugins.NPBinding.Reset(); GoogleMobileAds.Api.RewardBasedVideoAd.Reset(); ChartboostSDK.Chartboost.Reset(); AppLovin.Reset();
            UnityEngine.Advertisements.Advertisement.Reset(); UnityEngine.Purchasing.UnityPurchasing.approvePurchases = false;
        }

        static IEnumerable<MonoBehaviour> Active() => behaviours.ToArray();
        static bool Runs(MonoBehaviour b) => !b.destroyed && b.enabled && b.onEnableCalled && b.gameObject.activeInHierarchy;

        internal static List<GameObject> Subtree(GameObject root)
        {
            var list = new List<GameObject>();
            void Walk(Transform t) { list.Add(t.gameObject); foreach (Transform c in t.children.ToArray()) Walk(c); }
            Walk(root.transform);
            return list;
        }

        internal static void Wake(GameObject root)
        {
            foreach (GameObject g in Subtree(root))
                if (g.live_) foreach (Component c in g.components.ToArray()) if (c is MonoBehaviour) WakeComponent(c);
        }

        internal static void WakeComponent(Component c)
        {
            if (!(c is MonoBehaviour b) || b.destroyed || !b.gameObject.live_) return;
            if (!b.awoken) { b.awoken = true; behaviours.Add(b); Send(b, "Awake"); }
            if (b.enabled && !b.onEnableCalled && !b.destroyed && b.gameObject.activeInHierarchy) { b.onEnableCalled = true; Send(b, "OnEnable"); }
        }

        internal static void SetEnabled(MonoBehaviour b, bool value)
        {
            if (value) WakeComponent(b);
            else if (b.onEnableCalled) { b.onEnableCalled = false; Send(b, "OnDisable"); }
        }

        internal static void Sleep(GameObject g)
        {
            foreach (Component c in g.components.ToArray())
                if (c is MonoBehaviour b)
                {
                    StopCoroutines(b, x => true);
                    if (b.onEnableCalled) { b.onEnableCalled = false; Send(b, "OnDisable"); }
                }
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            string key = type.FullName + ":" + name;
            if (methods.TryGetValue(key, out MethodInfo m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                     .Where(x => x.Name == name && x.GetParameters().Length <= 1 && !x.IsGenericMethodDefinition)
                     .OrderBy(x => x.GetParameters().Length).FirstOrDefault();
            return methods[key] = m;
        }

        /// <summary>Calls a message on an object as Unity does: an exception is logged, not thrown on.</summary>
        internal static bool Send(object target, string name, object arg = null)
        {
            MethodInfo m = FindMethod(target.GetType(), name);
            if (m == null) return false;
            try
            {
                object r = m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg });
                if (r is IEnumerator e && target is MonoBehaviour b) StartCoroutine(b, e, null);
            }
            catch (TargetInvocationException e) { LogException(e.InnerException); }
            return true;
        }

        internal static void LogException(Exception e) { Exceptions.Add(e); Debug.LogException(e); }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, root = routine, methodName = methodName };
            c.stack.Push(routine);
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        static void Advance(Coroutine c)
        {
            while (!c.done)
            {
                if (c.stack.Count == 0) { c.done = true; coroutines.Remove(c); return; }
                IEnumerator top = c.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { LogException(e); c.done = true; coroutines.Remove(c); return; }
                if (!moved) { c.stack.Pop(); continue; }
                object y = top.Current;
                if (y is IEnumerator nested) { c.stack.Push(nested); continue; }
                c.wait = y; c.frame = Time.frameCount;
                if (y is WaitForSeconds w) c.until = Time.time + w.seconds;
                return;
            }
        }

        static bool IsReady(Coroutine c)
        {
            switch (c.wait)
            {
                case WaitForSeconds _: return Time.time >= c.until;
                case WaitForEndOfFrame _: return false;
                case WaitForFixedUpdate _: return false;
                case Coroutine other: return other.done;
                case AsyncOperation op: return op.isDone;
                default: return true;
            }
        }

        static void Resume(Func<Coroutine, bool> ready)
        {
            foreach (Coroutine c in coroutines.ToArray())
                if (!c.done && ready(c)) Advance(c);
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (Coroutine c in coroutines.ToArray())
                if (c.owner == (object)owner && which(c)) { c.done = true; coroutines.Remove(c); }
        }

        internal static void ScheduleDestroy(Object obj, float t) => toDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + t));

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                foreach (GameObject g in Subtree(go))
                {
                    foreach (Component c in g.components.ToArray()) DestroyComponent(c);
                    g.destroyed = true;
                    GameObject.live.Remove(g);
                }
                go.transform.parentT?.children.Remove(go.transform);
            }
            else if (obj is Transform) Debug.LogError("Can't destroy Transform component of '" + obj.name + "'.");
            else if (obj is Component comp) { DestroyComponent(comp); comp.gameObject.components.Remove(comp); }
            else obj.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour b)
            {
                StopCoroutines(b, x => true);
                if (b.onEnableCalled) { b.onEnableCalled = false; Send(b, "OnDisable"); }
                if (b.awoken) Send(b, "OnDestroy");
                behaviours.Remove(b);
            }
            c.destroyed = true;
        }
    }

    /// <summary>Instantiate: copies a GameObject with its children and its components' serialized fields,
    /// references inside the copy pointing at the copy (as Unity's serialization does).</summary>
    static class Cloner
    {
        static readonly Dictionary<Type, FieldInfo[]> serialized = new Dictionary<Type, FieldInfo[]>();

        internal static Object Instantiate(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            if (source == null)
            {
                var copy = original is Material mat ? new Material(mat) : (Object)Activator.CreateInstance(original.GetType(), true);
                map[original] = copy;
                CopyFields(original, copy, map);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            SceneData scene = parent != null ? parent.gameObject.sceneData : SceneManager.creatingIn ?? SceneManager.activeScene;
            SceneData before = SceneManager.creatingIn;
            SceneManager.creatingIn = scene;
            GameObject root;
            try { root = CreateCopy(source, map); }
            finally { SceneManager.creatingIn = before; }
            foreach (var pair in map.ToArray()) if (pair.Key is Component c && !(c is Transform)) CopyFields(pair.Key, pair.Value, map);
            root.name = source.name + "(Clone)";
            Transform t = root.transform;
            if (parent != null)
            {
                t.parentT = parent; parent.children.Add(t); root.ownScene = null;
                if (worldSpace) { t.position = source.transform.position; t.rotation = source.transform.rotation; }
            }
            else { t.localPosition = source.transform.position; t.localRotation = source.transform.rotation; t.localScale = source.transform.lossyScale; }
            if (position.HasValue) t.position = position.Value;
            if (rotation.HasValue) t.rotation = rotation.Value;
            if (root.live_) EngineHost.Wake(root);
            return (Object)map[original];
        }

        static GameObject CreateCopy(GameObject source, Dictionary<object, object> map)
        {
            var go = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
            map[source] = go; map[source.transform] = go.transform;
            go.tag = source.tag; go.layer = source.layer;
            if (!source.activeSelf) go.SetActive(false);
            Transform st = source.transform, t = go.transform;
            t.localPosition = st.localPosition; t.localRotation = st.localRotation; t.localScale = st.localScale;
            if (st is RectTransform) CopyFields(st, t, map);
            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.go = go; go.components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in st.children)
            {
                GameObject cc = CreateCopy(child.gameObject, map);
                cc.transform.parentT = t; t.children.Add(cc.transform); cc.ownScene = null;
            }
            return go;
        }

        internal static FieldInfo[] SerializedFields(Type type)
        {
            if (serialized.TryGetValue(type, out FieldInfo[] fields)) return fields;
            var list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && Serializable(f.FieldType))
                        list.Add(f);
            return serialized[type] = list.ToArray();
        }

        static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (typeof(Delegate).IsAssignableFrom(t)) return false;
            if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            if (t.Assembly == typeof(object).Assembly || (t.Namespace ?? "").StartsWith("System")) return false;
            return t.IsSerializable && !t.IsAbstract;
        }

        static void CopyFields(object from, object to, Dictionary<object, object> map, int depth = 0)
        {
            foreach (FieldInfo f in SerializedFields(from.GetType())) f.SetValue(to, CloneValue(f.GetValue(from), map, depth));
        }

        static object CloneValue(object v, Dictionary<object, object> map, int depth)
        {
            if (v == null || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum) return v;
            if (v is Object u) return map.TryGetValue(u, out object m) ? m : u;
            if (depth > 10) return null;
            if (v is Array a)
            {
                Array copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(CloneValue(a.GetValue(i), map, depth + 1), i);
                return copy;
            }
            if (v is IList list && v.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(v.GetType());
                foreach (object item in list) copy.Add(CloneValue(item, map, depth + 1));
                return copy;
            }
            if (v.GetType().Namespace == "UnityEngine" && v.GetType().IsValueType) return v;
            object c = Activator.CreateInstance(v.GetType(), true);
            CopyFields(v, c, map, depth + 1);
            return c;
        }
    }
}
