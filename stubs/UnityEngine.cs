// Stand-in for Unity's engine core (UnityEngine): objects and components, their messages, the frame
// loop that the host drives with Engine.Frame, and the plain value types and helpers the scripts call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        public string name { get; set; }

        public static implicit operator bool(Object o) => !IsNull(o);
        static bool IsNull(Object o) => (object)o == null || o.destroyed;
        public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && IsNull(this);
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        public override string ToString() => name;

        public static void Destroy(Object obj, float t = 0) => Engine.Destroy(obj, t);
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            // The whole root is kept even when a child is passed, where Unity applies
            // DontDestroyOnLoad only to root objects and warns otherwise.
            if (go != null) go.transform.root.gameObject.scene = Scene.dontDestroy;
        }
        public static T FindObjectOfType<T>() where T : Object =>
            Engine.Live().SelectMany(g => g.components).OfType<T>().FirstOrDefault();
        public static T Instantiate<T>(T original) where T : Object => Instantiate(original, null, false);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => Instantiate(original, parent, false);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object =>
            Engine.Instantiate(original, parent, worldPositionStays);
    }

    public class ScriptableObject : Object { }

    public sealed class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool active = true;
        internal bool isAsset;
        internal Scene scene;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            scene = Engine.buildingScene ?? SceneManager.GetActiveScene();
            components.Add(new RectTransform { gameObject = this });
            Engine.objects.Add(this);
        }

        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;
        public bool activeSelf => active;
        public bool activeInHierarchy => !destroyed && active && (transform.parent == null ? !isAsset : transform.parent.gameObject.activeInHierarchy);

        public T AddComponent<T>() where T : Component, new() => (T)Engine.Add(this, new T());
        public Component AddComponent(Type type) => Engine.Add(this, (Component)Activator.CreateInstance(type));
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) =>
            transform.Subtree().Where(t => includeInactive || t.gameObject.activeInHierarchy).SelectMany(t => t.gameObject.components.OfType<T>()).ToArray();

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy;
            if (was) Engine.Sleep(this);
            active = value;
            if (!was && activeInHierarchy) Engine.Wake(this);
        }
    }

    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject { get => go; internal set => go = value; }
        public Transform transform => go.transform;
        public new string name { get => go.name; set => go.name = value; }
        public T GetComponent<T>() => go.GetComponent<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
        internal virtual void OnAdded() { }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;
        internal bool awoken, started, enabledNow;
        public bool enabled
        {
            get => isEnabled;
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (!awoken || !go.activeInHierarchy) return;
                if (value && !enabledNow) { enabledNow = true; Engine.Send(this, "OnEnable"); }
                else if (!value && enabledNow) { enabledNow = false; Engine.Send(this, "OnDisable"); }
            }
        }
        public bool isActiveAndEnabled => isEnabled && go.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine c = new Coroutine { owner = this, routine = routine };
            Engine.Step(c);
            return c;
        }
    }

    public class Coroutine { internal MonoBehaviour owner; internal IEnumerator routine; internal bool atEndOfFrame; }
    public sealed class WaitForEndOfFrame { }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentT;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Vector3 localEulerAngles;

        public Transform parent { get => parentT; set => SetParent(value); }
        public Transform root => parentT == null ? this : parentT.root;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
        internal IEnumerable<Transform> Subtree() => new[] { this }.Concat(children.ToList().SelectMany(c => c.Subtree()));

        public Vector3 lossyScale => parentT == null ? localScale : Vector3.Scale(parentT.lossyScale, localScale);
        /// <summary>
        /// Positions follow only the parents' positions and scales, not their rotation, and
        /// eulerAngles is the local rotation, so a rotated parent gives other world positions than
        /// Unity would.
        /// </summary>
        public Vector3 position
        {
            get => parentT == null ? localPosition : parentT.position + Vector3.Scale(parentT.lossyScale, localPosition);
            set => localPosition = parentT == null ? value : Divide(value - parentT.position, parentT.lossyScale);
        }
        public Vector3 eulerAngles { get => localEulerAngles; set => localEulerAngles = value; }

        static Vector3 Divide(Vector3 a, Vector3 b) => new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);

        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            bool was = go.activeInHierarchy;
            Vector3 pos = position, scale = lossyScale;
            parentT?.children.Remove(this);
            parentT = p;
            p?.children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                localScale = p == null ? scale : Divide(scale, p.lossyScale);
            }
            // Only waking is handled: moving an active object under an inactive parent sends no
            // OnDisable, where Unity would send it.
            if (!was && go.activeInHierarchy) Engine.Wake(go);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
        public Vector2 anchorMin, anchorMax;
        /// <summary>
        /// anchoredPosition is the raw localPosition, with no anchor or pivot offset as in Unity.
        /// </summary>
        public Vector2 anchoredPosition { get => localPosition; set => localPosition = new Vector3(value.x, value.y, localPosition.z); }
    }

    /// <summary>The stand-in's engine: registry of objects, messages, the frame loop and what was reported.</summary>
    public static class Engine
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static Scene? buildingScene;
        static readonly List<(Object obj, float time)> destroys = new List<(Object, float)>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Action> later = new List<Action>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>What the game logged or asked of the stand-ins since the host last took it.</summary>
        public static readonly List<string> Reports = new List<string>();
        public static void Report(string line) => Reports.Add(line);

        internal static IEnumerable<GameObject> Live() => objects.Where(g => g.activeInHierarchy).ToList();
        internal static void Later(Action action) => later.Add(action);

        /// <summary>Every object in the loaded scenes (roots and children), for the host to read.</summary>
        public static IEnumerable<GameObject> AllObjects => objects.Where(g => !g.destroyed && !g.transform.root.gameObject.isAsset).ToList();

        /// <summary>Keeps an object out of every scene, as a prefab asset: it never wakes, and copies of it do.</summary>
        public static T Asset<T>(T go) where T : Object
        {
            GameObject g = go as GameObject ?? (go as Component).gameObject;
            g.isAsset = true;
            objects.Remove(g);
            return go;
        }

        internal static void Send(Component c, string message)
        {
            Type type = c.GetType();
            if (!messages.TryGetValue((type, message), out MethodInfo m))
            {
                for (Type t = type; t != null && m == null; t = t.BaseType)
                    m = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                messages[(type, message)] = m;
            }
            if (m == null) return;
            // As in Unity, an exception in a message is logged and the frame goes on.
            try { m.Invoke(c, null); }
            catch (TargetInvocationException e) { Report("exception: " + e.InnerException.GetType().Name + ": " + e.InnerException.Message + " in " + type.Name + "." + message + " " + e.InnerException.StackTrace?.Split('\n')[0].Trim()); }
        }

        internal static Component Add(GameObject go, Component c)
        {
            c.gameObject = go;
            go.components.Add(c);
            c.OnAdded();
            if (buildingScene == null && go.activeInHierarchy) WakeOne(c);
            return c;
        }

        static void WakeOne(Component c)
        {
            if (!(c is Behaviour b) || b.destroyed) return;
            if (!b.awoken) { b.awoken = true; Send(b, "Awake"); }
            if (b.enabled && !b.enabledNow && b.gameObject.activeInHierarchy) { b.enabledNow = true; Send(b, "OnEnable"); }
        }

        internal static void Wake(GameObject go)
        {
            if (buildingScene != null) return;
            foreach (Transform t in go.transform.Subtree().ToList())
                if (t.gameObject.activeInHierarchy)
                    foreach (Component c in t.gameObject.components.ToList()) WakeOne(c);
        }

        internal static void Sleep(GameObject go)
        {
            foreach (Transform t in go.transform.Subtree().ToList())
                if (t.gameObject.activeInHierarchy)
                    foreach (Behaviour b in t.gameObject.components.OfType<Behaviour>().ToList())
                        if (b.enabledNow) { b.enabledNow = false; Send(b, "OnDisable"); }
        }

        internal static void Destroy(Object obj, float t)
        {
            if (obj == null) return;
            destroys.Add((obj, Time.time + t));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy) Sleep(go);
                foreach (Transform t in go.transform.Subtree().ToList())
                {
                    foreach (Component c in t.gameObject.components.ToList())
                    {
                        if (c is Behaviour b && b.awoken) Send(b, "OnDestroy");
                        c.destroyed = true;
                    }
                    t.gameObject.destroyed = true;
                    objects.Remove(t.gameObject);
                }
                go.transform.parentT?.children.Remove(go.transform);
            }
            else if (obj is Component c)
            {
                if (c is Behaviour b)
                {
                    if (b.enabledNow) { b.enabledNow = false; Send(b, "OnDisable"); }
                    if (b.awoken) Send(b, "OnDestroy");
                }
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        internal static void Step(Coroutine c)
        {
            if (!c.owner || !c.owner.gameObject.activeInHierarchy) { coroutines.Remove(c); return; }
            if (!c.routine.MoveNext()) { coroutines.Remove(c); return; }
            // Any yielded value but WaitForEndOfFrame resumes after the next frame's Update, so a
            // yielded Coroutine isn't waited on, as Unity would wait for it to finish.
            c.atEndOfFrame = c.routine.Current is WaitForEndOfFrame;
            if (!coroutines.Contains(c)) coroutines.Add(c);
        }

        static IEnumerable<Behaviour> Running() =>
            Live().SelectMany(g => g.components.OfType<Behaviour>()).Where(b => b.enabled && b.awoken && b.started).ToList();

        static void Call(string message)
        {
            foreach (Behaviour b in Running())
                if (!b.destroyed && b.enabled && b.gameObject.activeInHierarchy) Send(b, message);
        }

        /// <summary>Runs one frame of deltaTime seconds (scaled by Time.timeScale), in Unity's order.</summary>
        public static void Frame(float deltaTime)
        {
            SceneManager.ProcessQueue();
            Time.deltaTime = deltaTime * Time.timeScale;
            Time.time += Time.deltaTime;
            for (int pass = 0; pass < 10; pass++)
            {
                List<Behaviour> starting = Live().SelectMany(g => g.components.OfType<Behaviour>()).Where(b => b.enabled && b.awoken && !b.started).ToList();
                if (starting.Count == 0) break;
                foreach (Behaviour b in starting)
                    if (!b.started && !b.destroyed && b.enabled && b.gameObject.activeInHierarchy) { b.started = true; Send(b, "Start"); }
            }
            List<Action> now = later.ToList();
            later.Clear();
            foreach (Action a in now) a();
            // FixedUpdate runs exactly once per frame, not on a fixed timestep that can run it
            // zero or several times a frame as in Unity.
            Call("FixedUpdate");
            Call("Update");
            foreach (Coroutine c in coroutines.Where(c => !c.atEndOfFrame).ToList()) Step(c);
            Call("LateUpdate");
            // OnGUI is sent once per frame, where Unity may send it several times a frame, once
            // per GUI event.
            Call("OnGUI");
            foreach (Coroutine c in coroutines.Where(c => c.atEndOfFrame).ToList()) Step(c);
            foreach (var d in destroys.Where(d => d.time <= Time.time + 1e-4f).ToList())
            {
                destroys.Remove(d);
                DestroyNow(d.obj);
            }
        }

        /// <summary>Runs frames of the given step until the seconds have passed.</summary>
        public static void Run(float seconds, float step = 1f / 30f)
        {
            for (float t = 0; t < seconds - 1e-5f; t += step) Frame(step);
        }

        /// <summary>Drops every object, scene and pending call, as at the start of a new run.</summary>
        public static void Reset()
        {
            foreach (GameObject g in objects.Where(g => g.transform.parent == null).ToList()) DestroyNow(g);
            objects.Clear();
            Application.targetFrameRate = -1;
            Application.quitRequested = false; destroys.Clear(); coroutines.Clear(); later.Clear(); Reports.Clear();
            SceneManager.Reset();
            Time.time = 0; Time.timeScale = 1;
        }

        internal static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            Scene? saved = buildingScene;
            buildingScene = saved ?? SceneManager.GetActiveScene();
            GameObject copy = CloneTree(source, map);
            buildingScene = saved;
            foreach (var pair in map.Where(p => p.Key is Component).ToList())
                CopyFields(pair.Key, pair.Value, map);
            copy.name = source.name + "(Clone)";
            copy.active = source.active;
            if (parent != null) copy.transform.SetParent(parent, worldPositionStays);
            if (buildingScene == null && copy.activeInHierarchy) Wake(copy);
            return original is GameObject ? (T)(Object)copy : (T)map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name) { active = source.active };
            map[source] = copy;
            Transform st = source.transform, ct = copy.transform;
            map[st] = ct;
            ct.localPosition = st.localPosition; ct.localScale = st.localScale; ct.localEulerAngles = st.localEulerAngles;
            foreach (Component c in source.components.Skip(1))
            {
                Component n = (Component)Activator.CreateInstance(c.GetType());
                n.gameObject = copy;
                copy.components.Add(n);
                if (c is Behaviour b) ((Behaviour)n).enabled = b.enabled;
                map[c] = n;
            }
            foreach (Transform child in st.children.ToList())
            {
                GameObject cc = CloneTree(child.gameObject, map);
                cc.transform.parentT = ct;
                ct.children.Add(cc.transform);
            }
            return copy;
        }

        static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
        {
            bool stub = from.GetType().Assembly == typeof(Engine).Assembly;
            for (Type t = from.GetType(); t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Transform) && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (stub || Serialized(f)) f.SetValue(to, Copy(f.GetValue(from), map, stub));
        }

        /// <summary>
        /// Public readonly fields also pass and are copied, which Unity's serializer skips.
        /// </summary>
        static bool Serialized(FieldInfo f) =>
            !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !typeof(Delegate).IsAssignableFrom(f.FieldType);

        static object Copy(object value, Dictionary<Object, Object> map, bool keepOther)
        {
            switch (value)
            {
                // A null field stays null in the copy, where Unity's serializer creates an
                // instance for a null field of a serializable class.
                case null: return null;
                case Object o: return map.TryGetValue(o, out Object m) ? m : o;
                case string _: return value;
                case Events.UnityEventBase e: return e.Remapped(o => map.TryGetValue(o, out Object m2) ? m2 : o);
                case Array a:
                    Array na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) na.SetValue(Copy(a.GetValue(i), map, keepOther), i);
                    return na;
                case IList l when value.GetType().IsGenericType:
                    IList nl = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in l) nl.Add(Copy(item, map, keepOther));
                    return nl;
            }
            Type type = value.GetType();
            if (type.IsPrimitive || type.IsEnum || type.IsValueType) return value;
            if (type.IsDefined(typeof(SerializableAttribute), false))
            {
                object n = Activator.CreateInstance(type);
                foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (keepOther || Serialized(f)) f.SetValue(n, Copy(f.GetValue(value), map, keepOther));
                return n;
            }
            // A public field whose class type lacks Serializable gets null in the copy, where
            // Unity leaves the value its field initializer gave.
            return keepOther ? value : null;
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float timeScale = 1;
    }

    public static class Debug
    {
        public static void Log(object message) => Engine.Report("log: " + (message ?? "Null"));
    }

    public static class Application
    {
        /// <summary>
        /// Files land in the system temp folder unless the host sets this; Unity's path is
        /// read-only and per application.
        /// </summary>
        public static string persistentDataPath { get; set; } = System.IO.Path.GetTempPath();
        public static string streamingAssetsPath { get; set; } = System.IO.Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        public static int targetFrameRate = -1;
        public static bool quitRequested;
        /// <summary>
        /// Quit only records the request and a report; nothing stops.
        /// </summary>
        public static void Quit() { quitRequested = true; Engine.Report("application: quit"); }
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public static void DeleteAll() => values.Clear();
    }

    public static class Resources
    {
        /// <summary>
        /// Nothing is unloaded, and the operation is done at once.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation();
    }

    public class AsyncOperation { public bool isDone = true; }

    public static class Screen
    {
        public static int width = 1920;
        public static int height = 1080;
    }

    public static class GUI
    {
        public static Color color = Color.white;
        public static int depth;
        /// <summary>
        /// Nothing is drawn; the call is ignored.
        /// </summary>
        public static void DrawTexture(Rect position, Texture image) { }
    }

    public static class Random
    {
        static System.Random random = new System.Random();
        /// <summary>
        /// A seed gives System.Random's sequence, not Unity's, so seeded values differ from Unity's
        /// for the same seed.
        /// </summary>
        public static void InitState(int seed) => random = new System.Random(seed);
        public static int Range(int min, int max) => max <= min ? min : random.Next(min, max);
        /// <summary>
        /// max is never returned, since NextDouble stays below 1, where Unity's float Range can
        /// return max.
        /// </summary>
        public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
    }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class PropertyAttribute : Attribute { }
    public class HeaderAttribute : PropertyAttribute { public HeaderAttribute(string header) { } }
    public class SpaceAttribute : PropertyAttribute { public SpaceAttribute(float height) { } }
}
