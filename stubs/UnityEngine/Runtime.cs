// Stand-in for the Unity engine's player loop: object registry, script lifecycle, frames, scenes
// and Instantiate. The host (host/) drives it; nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Runtime
    {
        static List<GameObject> objects = new List<GameObject>();
        static List<Object> toDestroy = new List<Object>();
        static List<KeyValuePair<int, Action>> later = new List<KeyValuePair<int, Action>>();
        static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static long order;
        static int defer;
        static float fixedAccumulator;

        /// <summary>Where the stand-ins print what they do; tests may silence it.</summary>
        public static TextWriter Out = Console.Out;
        /// <summary>Exceptions thrown by scripts, logged and kept as Unity's console would.</summary>
        public static List<Exception> Errors = new List<Exception>();
        public static bool QuitRequested;
        public static int FrameCount;
        internal static bool BuildingAsset;

        public static void Log(string line) { Out.WriteLine(line); }

        internal static long NextOrder() { return ++order; }
        internal static void Register(GameObject go) { if (!go.asset) objects.Add(go); }
        internal static IEnumerable<GameObject> Objects() { return objects.Where(o => !o.destroyed).ToList(); }
        internal static IEnumerable<Component> ActiveComponents()
        {
            return Objects().Where(o => o.activeInHierarchy).SelectMany(o => o.components.ToList())
                .Where(c => !(c is Behaviour b) || b.isEnabled);
        }
        /// <summary>Every live scene object in creation order, for the host's screen and input.</summary>
        public static List<GameObject> SceneObjects() { return Objects().ToList(); }

        /// <summary>Builds objects that become assets (prefabs): never awake, kept across scenes.</summary>
        public static GameObject BuildAsset(Func<GameObject> build)
        {
            bool was = BuildingAsset;
            BuildingAsset = true;
            try { return build(); } finally { BuildingAsset = was; }
        }

        /// <summary>Holds back Awake and OnEnable until the objects built meanwhile are complete.</summary>
        public static void Deferred(Action build)
        {
            defer++;
            try { build(); }
            finally { defer--; }
            if (defer == 0) foreach (GameObject go in Objects()) if (go.transform.parent == null) Refresh(go);
        }

        internal static void Refresh(GameObject go, Behaviour only = null)
        {
            if (defer > 0 || go.asset || go.destroyed) return;
            bool now = go.activeInHierarchy;
            if (only != null)
            {
                if (!now) return;
                Activate(only, go);
                return;
            }
            if (now != go.wasActive)
            {
                go.wasActive = now;
                foreach (Component c in go.components.ToList())
                {
                    if (!(c is Behaviour b)) continue;
                    if (now) { if (!go.activeInHierarchy) break; Activate(b, go); }
                    else if (b.enableCalled) { b.enableCalled = false; Call(b, "OnDisable"); }
                }
            }
            foreach (Transform child in go.transform.children.ToList()) Refresh(child.gameObject);
        }

        static void Activate(Behaviour b, GameObject go)
        {
            if (!b.awoken) { b.awoken = true; Call(b, "Awake"); }
            if (!go.activeInHierarchy || b.destroyed) return;
            if (b.isEnabled && !b.enableCalled) { b.enableCalled = true; Call(b, "OnEnable"); }
            else if (!b.isEnabled && b.enableCalled) { b.enableCalled = false; Call(b, "OnDisable"); }
        }

        static MethodInfo Find(Type t, string name)
        {
            if (methods.TryGetValue((t, name), out MethodInfo m)) return m;
            for (Type x = t; x != null && x != typeof(MonoBehaviour) && m == null; x = x.BaseType)
                m = x.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(mi => mi.Name == name);
            return methods[(t, name)] = m;
        }

        /// <summary>Calls a message such as Update on a script, as Unity does, by name.</summary>
        public static bool Call(Component c, string name, params object[] args)
        {
            MethodInfo m = Find(c.GetType(), name);
            if (m == null) return false;
            try { m.Invoke(c, m.GetParameters().Length == 0 ? null : args); }
            catch (TargetInvocationException e) { Error(e.InnerException); }
            return true;
        }
        public static void Error(Exception e)
        {
            Errors.Add(e);
            string at = (e.StackTrace ?? "").Split('\n').Select(l => l.Trim()).FirstOrDefault(l => l.Length > 0) ?? "";
            Log("[error] " + e.GetType().Name + ": " + e.Message + " " + at);
        }

        /// <summary>Sends a message to every script of an object (SendMessage-like).</summary>
        public static void Send(GameObject go, string name, params object[] args)
        {
            // Disabled scripts receive nothing here. In Unity, SendMessage and the collision and
            // trigger messages also reach disabled MonoBehaviours on an active object.
            foreach (Component c in go.components.ToList())
                if (c is MonoBehaviour b && b.isEnabled && !b.destroyed) Call(b, name, args);
        }

        /// <summary>Runs an action at the start of a later frame, as outside services answer.</summary>
        public static void Later(Action action, int frames = 1) { later.Add(new KeyValuePair<int, Action>(FrameCount + frames, action)); }

        static List<MonoBehaviour> Scripts()
        {
            return ActiveComponents().OfType<MonoBehaviour>().ToList();
        }
        static void Each(string message)
        {
            foreach (MonoBehaviour b in Scripts())
                if (b.started && b.isActiveAndEnabled && !b.destroyed) Call(b, message);
        }

        /// <summary>Runs one frame of dt seconds of unscaled time.</summary>
        public static void Frame(float dt)
        {
            FrameCount++;
            foreach (var a in later.Where(l => l.Key <= FrameCount).ToList())
            {
                later.Remove(a);
                try { a.Value(); } catch (Exception e) { Error(e); }
            }
            Time.unscaledDeltaTime = dt;
            Time.deltaTime = dt * Time.timeScale;
            Time.realtimeSinceStartup += dt;
            Time.time += Time.deltaTime;

            StartPass();

            fixedAccumulator += Time.deltaTime;
            float frameDelta = Time.deltaTime;
            // Every fixed step the accumulated time holds runs here, with no cap. Unity clamps a
            // frame's delta to Time.maximumDeltaTime, which limits how many FixedUpdate calls one
            // long frame can bring.
            while (fixedAccumulator >= Time.fixedDeltaTime)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                Each("FixedUpdate");
                Physics2D.Step(Time.fixedDeltaTime);
            }
            Time.deltaTime = frameDelta;
            Each("Update");
            Each("LateUpdate");
            GUI.BeginFrame();
            // OnGUI runs once per frame here. Unity calls it at least twice per frame, for layout
            // and repaint, and once more for each input event.
            Each("OnGUI");
            GUI.EndFrame();
            Input.EndFrame();
            EndOfFrame();
        }

        static void StartPass()
        {
            for (int pass = 0; pass < 4; pass++)
            {
                // A behaviour destroyed, or on an object destroyed, before its first frame never starts.
                var fresh = Scripts().Where(b => !b.started && !Doomed(b)).ToList();
                if (fresh.Count == 0) break;
                foreach (MonoBehaviour b in fresh)
                    if (!b.started && b.isActiveAndEnabled && !Doomed(b)) { b.started = true; Call(b, "Start"); }
            }
        }

        static bool Doomed(Component c)
        {
            if (toDestroy.Contains(c)) return true;
            for (Transform t = c.transform; t != null; t = t.parentT)
                if (toDestroy.Contains(t.gameObject)) return true;
            return false;
        }

        internal static void Destroy(Object o)
        {
            if (o is null || o.destroyed) return;
            // A prefab asset is quietly kept. Unity refuses to destroy an asset through Destroy
            // and logs an error instead.
            if (o is GameObject g && g.asset) return;
            if (!toDestroy.Contains(o)) toDestroy.Add(o);
        }

        static void EndOfFrame()
        {
            while (toDestroy.Count > 0)
            {
                Object o = toDestroy[0];
                toDestroy.RemoveAt(0);
                if (o is GameObject g) DestroyNow(g);
                else if (o is Component c && !c.destroyed)
                {
                    if (c is Behaviour b && b.enableCalled) { b.enableCalled = false; Call(b, "OnDisable"); }
                    if (c is Behaviour b2 && b2.awoken) Call(b2, "OnDestroy");
                    c.destroyed = true;
                    c.gameObject.components.Remove(c);
                }
            }
            if (pendingScene != null)
            {
                var s = pendingScene;
                pendingScene = null;
                LoadSceneNow(s);
            }
        }

        static void DestroyNow(GameObject g)
        {
            if (g.destroyed) return;
            foreach (Transform c in g.transform.children.ToList()) DestroyNow(c.gameObject);
            foreach (Component c in g.components.ToList())
            {
                if (c is Behaviour b && b.enableCalled) { b.enableCalled = false; Call(b, "OnDisable"); }
                if (c is Behaviour b2 && b2.awoken) Call(b2, "OnDestroy");
                c.destroyed = true;
            }
            g.destroyed = true;
            if (g.transform.parentT != null) g.transform.parentT.children.Remove(g.transform);
            objects.Remove(g);
        }

        // ---- scenes ----
        internal class SceneEntry { public int index; public string name; public Action build; }
        static List<SceneEntry> scenes = new List<SceneEntry>();
        static SceneEntry pendingScene;
        public static void RegisterScene(int index, string name, Action build)
        {
            scenes.RemoveAll(s => s.index == index || s.name == name);
            scenes.Add(new SceneEntry { index = index, name = name, build = build });
        }
        internal static void RequestScene(Func<SceneEntry, bool> which)
        {
            // A scene that is not registered throws here, including when requested through
            // SceneManager.LoadScene. Unity logs an error saying the scene is not in the build
            // settings and goes on.
            pendingScene = scenes.FirstOrDefault(which) ?? throw new ArgumentException("Scene is not in the build settings");
        }
        /// <summary>Loads a scene at once: destroys what is not kept and runs the scene's builder.</summary>
        public static void LoadScene(string nameOrIndex)
        {
            RequestScene(s => s.name == nameOrIndex || s.index.ToString() == nameOrIndex);
            var e = pendingScene;
            pendingScene = null;
            LoadSceneNow(e);
        }
        static void LoadSceneNow(SceneEntry s)
        {
            foreach (GameObject g in Objects().Where(o => o.transform.parent == null && !o.keep).ToList()) DestroyNow(g);
            Deferred(s.build);
            // A loaded scene's scripts start before it is first shown.
            StartPass();
        }

        // ---- resources ----
        static Dictionary<string, Func<GameObject>> prefabBuilders = new Dictionary<string, Func<GameObject>>();
        static Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        public static string ResourcesFolder;
        public static void RegisterPrefab(string path, Func<GameObject> build) { prefabBuilders[path] = build; prefabs.Remove(path); }
        internal static GameObject Prefab(string path)
        {
            if (prefabs.TryGetValue(path, out GameObject g)) return g;
            if (!prefabBuilders.TryGetValue(path, out Func<GameObject> b)) return null;
            return prefabs[path] = BuildAsset(b);
        }

        /// <summary>
        /// Puts the engine and every static field of the given assemblies back to a fresh start,
        /// as a new run of the program would have them.
        /// </summary>
        public static void Reset(params Assembly[] assemblies)
        {
            // The old run's objects compare equal to null from now on; every static below starts anew.
            foreach (GameObject g in objects) g.destroyed = true;
            var types = assemblies.SelectMany(a => a.GetTypes()).Where(t => !t.IsGenericTypeDefinition && !t.Name.Contains("<")).ToList();
            foreach (Type t in types)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsLiteral && !f.IsInitOnly) f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
            foreach (Type t in types)
            {
                if (t.TypeInitializer == null) continue;
                // Reflection's Invoke of a type initializer does not run it again; a call in IL does.
                var again = new System.Reflection.Emit.DynamicMethod("again", null, Type.EmptyTypes, t.Module, true);
                var il = again.GetILGenerator();
                il.Emit(System.Reflection.Emit.OpCodes.Call, t.TypeInitializer);
                il.Emit(System.Reflection.Emit.OpCodes.Ret);
                ((Action)again.CreateDelegate(typeof(Action)))();
            }
        }
    }

    /// <summary>Instantiate: copies a hierarchy with Unity's serialization rules.</summary>
    static class Cloner
    {
        internal static GameObject RootOf(Object o) { return o as GameObject ?? ((Component)o).gameObject; }

        internal static Object Clone(Object original, Vector3? pos, Quaternion? rot)
        {
            GameObject src = RootOf(original);
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject copy = null;
            Runtime.Deferred(() =>
            {
                copy = Copy(src, null, map);
                foreach (var pair in map.ToList())
                    if (pair.Key is Component c && !(c is Transform)) CopyFields(c, pair.Value, map);
                copy.name = src.name + "(Clone)";
                copy.transform.position = pos ?? src.transform.position;
                copy.transform.rotation = rot ?? src.transform.rotation;
                copy.transform.localScale = src.transform.localScale;
            });
            return (Object)map[original];
        }

        static GameObject Copy(GameObject src, Transform parent, Dictionary<object, object> map)
        {
            bool asset = Runtime.BuildingAsset;
            Runtime.BuildingAsset = false;
            var go = new GameObject(src.name, src.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
            Runtime.BuildingAsset = asset;
            go.layer = src.layer; go.tag = src.tag; go.active = src.active;
            map[src] = go;
            Transform st = src.transform, t = go.transform;
            map[st] = t;
            t.localPosition = st.localPosition; t.localRotation = st.localRotation; t.localScale = st.localScale;
            if (st is RectTransform sr) ((RectTransform)t).sizeDelta = sr.sizeDelta;
            if (parent != null) { t.parentT = parent; parent.children.Add(t); }
            foreach (Component c in src.components)
            {
                if (c is Transform) continue;
                var n = (Component)Activator.CreateInstance(c.GetType());
                n.gameObject = go;
                if (c is Behaviour b) ((Behaviour)n).isEnabled = b.isEnabled;
                go.components.Add(n);
                map[c] = n;
            }
            foreach (Transform child in st.children) Copy(child.gameObject, t, map);
            return go;
        }

        static bool IsEngine(Type t) { return t.Namespace != null && t.Namespace.StartsWith("UnityEngine") || t.Namespace == "GoogleMobileAds.Api"; }

        internal static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            for (Type t = src.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
            {
                bool engine = IsEngine(t);
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    if (!engine && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    if (!engine && f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(Dictionary<,>)) continue;
                    object v = f.GetValue(src);
                    // Unity's serializer leaves no serialized plain class or list null.
                    if (v == null && !engine && !f.FieldType.IsAbstract && (typeof(IList).IsAssignableFrom(f.FieldType) && !f.FieldType.IsArray
                        || !typeof(Object).IsAssignableFrom(f.FieldType) && f.FieldType.GetCustomAttribute<SerializableAttribute>() != null && f.FieldType != typeof(string)))
                        v = Activator.CreateInstance(f.FieldType, true);
                    if (!Serializable(f.FieldType, v, engine)) continue;
                    f.SetValue(dst, Value(v, map, engine));
                }
            }
        }

        static bool Serializable(Type type, object v, bool engine)
        {
            if (engine || v == null || type.IsValueType || type == typeof(string) || v is Object || v is IList) return true;
            return type.GetCustomAttribute<SerializableAttribute>() != null;
        }

        internal static object Value(object v, Dictionary<object, object> map, bool engine)
        {
            if (v == null || v is string || v.GetType().IsValueType) return v;
            if (v is Object o) return map.TryGetValue(o, out object m) ? m : o;
            if (v is Events.UnityEventBase ev) return ev.CloneMapped(map);
            if (v is Array a)
            {
                Array n = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) n.SetValue(Value(a.GetValue(i), map, engine), i);
                return n;
            }
            if (v is IList l)
            {
                var n = (IList)Activator.CreateInstance(v.GetType());
                foreach (object e in l) n.Add(Value(e, map, engine));
                return n;
            }
            if (v is IDictionary d) return Activator.CreateInstance(v.GetType(), d);
            object copy = Activator.CreateInstance(v.GetType(), true);
            CopyFields(v, copy, map);
            return copy;
        }
    }
}
