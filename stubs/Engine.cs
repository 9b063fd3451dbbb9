// Stand-in for the Unity 4 player loop: the scene and its objects, the messages sent to scripts,
// scene loading, the frame and Time, Input, Application, Screen and Debug. The host (the example)
// registers a builder for each scene and runs frames; nothing renders.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly List<KeyValuePair<float, Object>> delayedDestroys = new List<KeyValuePair<float, Object>>();
        static readonly List<Object> pendingDestroys = new List<Object>();
        static readonly Dictionary<string, MethodInfo> messages = new Dictionary<string, MethodInfo>();
        static readonly HashSet<string> reportedErrors = new HashSet<string>();
        static string pendingScene;
        static bool pendingAdditive;
        static bool building;
        static float fixedTime;

        /// <summary>Raised after each frame's OnGUI, before its destroys and scene loads.</summary>
        public static event Action FrameDrawn;

        public static void RegisterScene(string name, Action build) { scenes[name] = build; }

        /// <summary>Loads a scene at once (the first scene of the start).</summary>
        public static void LoadScene(string name, bool additive = false)
        {
            if (!additive)
                foreach (GameObject go in objects.ToList()) if (go.transform.parent == null) DestroyNow(go);
            building = true;
            int first = objects.Count;
            try { scenes[name](); }
            finally { building = false; }
            foreach (GameObject go in objects.Skip(first).ToList())
                if (go.transform.parent == null && !go.isPrefab) Activate(go);
        }

        /// <summary>Takes an object and its children out of the scene: a prefab to instantiate.</summary>
        public static GameObject MakePrefab(GameObject go)
        {
            go.isPrefab = true;
            objects.Remove(go);
            foreach (Transform child in go.transform.children) MakePrefab(child.gameObject);
            return go;
        }

        internal static void Register(GameObject go) { objects.Add(go); }

        internal static IEnumerable<GameObject> SceneObjects()
        {
            return objects.Where(g => !g.destroyed && g.activeInHierarchy);
        }

        public static IEnumerable<T> Active<T>() where T : Component
        {
            return SceneObjects().SelectMany(g => g.components.OfType<T>()).Where(c => !c.destroyed && (!(c is Behaviour) || ((Behaviour)(Component)c).enabled));
        }

        internal static void FillStyles(Component c)
        {
            foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                if (f.FieldType == typeof(GUIStyle) && f.GetValue(c) == null) f.SetValue(c, new GUIStyle { name = f.Name });
                if (f.FieldType == typeof(GUISkin) && f.GetValue(c) == null) f.SetValue(c, new GUISkin { name = f.Name });
            }
        }

        // ---- messages

        static MethodInfo FindMessage(Type type, string name)
        {
            string key = type.FullName + ":" + name;
            MethodInfo m;
            if (messages.TryGetValue(key, out m)) return m;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
                if (m != null) break;
            }
            messages[key] = m;
            return m;
        }

        internal static void Send(Component c, string name, object arg = null)
        {
            if (!(c is MonoBehaviour)) return;
            MethodInfo m = FindMessage(c.GetType(), name);
            if (m == null) return;
            try { m.Invoke(c, m.GetParameters().Length == 1 ? new[] { arg } : null); }
            catch (TargetInvocationException e)
            {
                Exception inner = e.InnerException ?? e;
                string text = inner.GetType().Name + ": " + inner.Message + " in " + c.GetType().Name + "." + name;
                // Each distinct message is printed once and later repeats are dropped, whereas
                // Unity logs every exception thrown by a script.
                if (reportedErrors.Add(text)) Console.WriteLine(text + "\n" + inner.StackTrace);
            }
        }

        /// <summary>Sends a message to every enabled script of a GameObject (OnCollisionEnter...).</summary>
        internal static void SendToObject(GameObject go, string name, object arg)
        {
            if (go.destroyed || !go.activeInHierarchy) return;
            foreach (Component c in go.components.ToList())
                if (c is Behaviour b && b.enabled && !c.destroyed) Send(c, name, arg);
        }

        static bool InScene(GameObject go) { return !go.isPrefab && !go.destroyed && !building && objects.Contains(go); }

        internal static void Activate(GameObject go, Component only = null)
        {
            if (!InScene(go) || !go.activeInHierarchy) return;
            foreach (Component c in only != null ? new List<Component> { only } : go.components.ToList())
            {
                if (c.destroyed) continue;
                if (!c.awoken) { c.awoken = true; Send(c, "Awake"); }
                if (c is Behaviour b && b.enabled && !c.enabledNotified && go.activeInHierarchy) { c.enabledNotified = true; Send(c, "OnEnable"); }
            }
            if (only == null)
                foreach (Transform child in go.transform.children.ToList())
                    if (child.gameObject.activeSelf) Activate(child.gameObject);
        }

        /// <summary>Sends OnDisable to a component that was told it is enabled.</summary>
        static void Disable(Component c)
        {
            if (!c.enabledNotified) return;
            c.enabledNotified = false;
            Send(c, "OnDisable");
        }

        internal static void Deactivate(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            foreach (Transform child in go.transform.children.ToList()) Deactivate(child.gameObject);
            foreach (Component c in go.components.ToList()) Disable(c);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b.gameObject == null || !InScene(b.gameObject) || !b.gameObject.activeInHierarchy) return;
            if (b.enabled) Activate(b.gameObject, b);
            else Disable(b);
        }

        // ---- instantiate and destroy

        internal static GameObject Clone(GameObject original, Vector3 position, Quaternion rotation)
        {
            var map = new Dictionary<Object, Object>();
            bool wasBuilding = building;
            building = true;
            GameObject clone;
            try { clone = CloneTree(original, null, map); }
            finally { building = wasBuilding; }
            foreach (KeyValuePair<Object, Object> pair in map.ToList())
                if (pair.Key is Component src && !(src is Transform)) CopyFields(src, (Component)pair.Value, map);
            clone.name = original.name + "(Clone)";
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            Activate(clone);
            return clone;
        }

        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(src.name) { tag = src.tag, layer = src.layer };
            go.active = src.active;
            map[src] = go;
            map[src.transform] = go.transform;
            if (parent != null) go.transform.parent = parent;
            go.transform.localPosition = src.transform.localPosition;
            go.transform.localRotation = src.transform.localRotation;
            go.transform.localScale = src.transform.localScale;
            foreach (Component c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.gameObject = go;
                go.components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in src.transform.children) CloneTree(child.gameObject, go.transform, map);
            return go;
        }

        static readonly HashSet<Type> baseTypes = new HashSet<Type> { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour) };

        static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
        {
            bool engineType = src.GetType().Assembly == typeof(Engine).Assembly;
            for (Type t = src.GetType(); t != null && !baseTypes.Contains(t); t = t.BaseType)
            {
                var flags = BindingFlags.Instance | BindingFlags.DeclaredOnly | BindingFlags.Public | (engineType ? BindingFlags.NonPublic : 0);
                foreach (FieldInfo f in t.GetFields(flags))
                {
                    if (f.IsInitOnly) continue;
                    // For script types, only public writable fields are copied, and a field
                    // holding a class or list shares the same instance with the clone. Unity also
                    // copies serialized private fields and gives the clone its own copies of
                    // serializable classes and lists.
                    object value = f.GetValue(src);
                    if (value is Object o && map.TryGetValue(o, out Object mapped)) value = mapped;
                    else if (value is Array a)
                    {
                        Array copy = (Array)a.Clone();
                        for (int i = 0; i < copy.Length; i++)
                            if (copy.GetValue(i) is Object e && map.TryGetValue(e, out Object m)) copy.SetValue(m, i);
                        value = copy;
                    }
                    f.SetValue(dst, value);
                }
            }
            if (src is Behaviour sb) ((Behaviour)dst).enabled = sb.enabled;
        }

        internal static void Destroy(Object obj, float delay)
        {
            if (!obj) return;
            if (delay > 0) delayedDestroys.Add(new KeyValuePair<float, Object>(Time.time + delay, obj));
            else pendingDestroys.Add(obj);
        }

        static void DestroyNow(Object obj)
        {
            if (!obj) return;
            if (obj is Component c)
            {
                Disable(c);
                if (c.awoken) Send(c, "OnDestroy");
                c.destroyed = true;
                return;
            }
            GameObject go = (GameObject)obj;
            foreach (Transform child in go.transform.children.ToList()) DestroyNow(child.gameObject);
            foreach (Component comp in go.components.ToList()) Disable(comp);
            foreach (Component comp in go.components.ToList())
            {
                if (comp.awoken) Send(comp, "OnDestroy");
                comp.destroyed = true;
            }
            go.destroyed = true;
            if (go.transform.parent != null && !go.transform.parent.destroyed) go.transform.parent.children.Remove(go.transform);
            objects.Remove(go);
        }

        // ---- the frame

        static void Each(string message, Func<Behaviour, bool> filter = null)
        {
            foreach (GameObject go in objects.ToList())
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                foreach (Component c in go.components.ToList())
                {
                    if (!(c is MonoBehaviour b) || c.destroyed || !b.enabled || !go.activeInHierarchy) continue;
                    if (message != "Start" && !b.started) continue;
                    if (filter != null && !filter(b)) continue;
                    Send(c, message);
                }
            }
        }

        static void RunStarts()
        {
            Each("Start", b => { if (b.started) return false; b.started = true; return true; });
        }

        /// <summary>Runs one frame of 1/60 s real time.</summary>
        public static void RunFrame()
        {
            Time.frameCount++;
            // Real time advances a fixed 1/60 s per frame rather than following the clock as in
            // Unity.
            Time.realtimeSinceStartup += 1f / 60f;
            Time.deltaTime = Time.timeScale / 60f;
            Time.time += Time.deltaTime;
            RunStarts();
            fixedTime += Time.deltaTime;
            int steps = 0;
            float frameDelta = Time.deltaTime;
            while (Time.fixedDeltaTime > 0 && Time.timeScale > 0 && fixedTime >= Time.fixedDeltaTime && steps < 10)
            {
                fixedTime -= Time.fixedDeltaTime;
                steps++;
                Time.deltaTime = Time.fixedDeltaTime;
                Each("FixedUpdate");
                Physics.Step(Time.fixedDeltaTime);
            }
            if (steps == 10) fixedTime = 0;
            Time.deltaTime = frameDelta;
            RunStarts();
            Each("Update");
            Each("LateUpdate");
            GUI.BeginFrame();
            // OnGUI runs once per frame here. Unity calls it once for each GUI event, at least
            // once for layout and once for repaint.
            Each("OnGUI");
            if (FrameDrawn != null) FrameDrawn();
            foreach (KeyValuePair<float, Object> d in delayedDestroys.ToList())
                if (d.Key <= Time.time) { delayedDestroys.Remove(d); pendingDestroys.Add(d.Value); }
            while (pendingDestroys.Count > 0)
            {
                Object o = pendingDestroys[0];
                pendingDestroys.RemoveAt(0);
                DestroyNow(o);
            }
            if (pendingScene != null)
            {
                string name = pendingScene;
                pendingScene = null;
                LoadScene(name, pendingAdditive);
            }
            Input.EndFrame();
        }

        internal static void RequestLoad(string name, bool additive)
        {
            pendingScene = name;
            pendingAdditive = additive;
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        /// <summary>
        /// Unity smooths this over recent frames; the stub returns the current deltaTime.
        /// </summary>
        public static float smoothDeltaTime { get { return deltaTime; } }
        public static float time { get; internal set; }
        public static float timeScale = 1f;
        public static float fixedDeltaTime = 0.02f;
        public static float realtimeSinceStartup { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public enum RuntimePlatform { LinuxPlayer, Android }
    public enum ThreadPriority { Low, BelowNormal, Normal, High }

    public static class Application
    {
        /// <summary>
        /// Fixed value here, while Unity reports the platform the game runs on.
        /// </summary>
        public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
        public static ThreadPriority backgroundLoadingPriority = ThreadPriority.Normal;
        public static void LoadLevel(string name) { Engine.RequestLoad(name, false); }
        public static void LoadLevelAdditive(string name) { Engine.RequestLoad(name, true); }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 800 by 480 until the host changes them, where Unity reports the real screen.
        /// </summary>
        public static int width = 800;
        public static int height = 480;
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
    }

    public enum KeyCode { None, A, D, K, S, W, Escape, UpArrow, DownArrow, LeftArrow, RightArrow }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position;
        public Vector2 deltaPosition;
        public TouchPhase phase;
    }

    /// <summary>Set by the host before a frame; the Down and Up queries compare with the frame before.</summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> lastKeys = new HashSet<KeyCode>();
        static bool mouse, lastMouse;

        public static Vector3 mousePosition { get; private set; }
        /// <summary>
        /// No touches and no tilt ever arrive here, so code reading touches or acceleration always
        /// sees none, unlike on a device.
        /// </summary>
        public static Touch[] touches { get { return new Touch[0]; } }
        public static int touchCount { get { return 0; } }
        public static Vector3 acceleration { get { return Vector3.zero; } }

        public static bool GetKey(KeyCode key) { return keys.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return keys.Contains(key) && !lastKeys.Contains(key); }
        /// <summary>
        /// Only the left button (0) is tracked. Any other button gives false, where Unity reads the
        /// actual button.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && mouse && !lastMouse; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && !mouse && lastMouse; }

        public static void SetKey(KeyCode key, bool down) { if (down) keys.Add(key); else keys.Remove(key); }
        public static void SetMouse(bool down, Vector2 position) { mouse = down; mousePosition = new Vector3(position.x, position.y, 0); }

        internal static void EndFrame()
        {
            lastKeys.Clear();
            lastKeys.UnionWith(keys);
            lastMouse = mouse;
        }
    }
}
