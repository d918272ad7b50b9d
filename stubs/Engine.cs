// Stand-in for the Unity engine (not Unity's code): the engine loop that Unity would run. The host
// (Player/) registers the build list, boots, runs frames and feeds input through this class; it is
// the stand-in's own surface and not part of Unity's API.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>One fixed frame step in unscaled seconds.</summary>
        public const float Step = 0.02f;

        /// <summary>The build list: each entry builds that scene's objects, as a scene file would hold them.</summary>
        public static readonly List<Action> Scenes = new List<Action>();

        /// <summary>The renderer: the current text screen, which ScreenCapture writes out.</summary>
        public static Func<string> Screen;

        public static bool QuitRequested { get; internal set; }
        public static int ActiveScene { get; private set; } = -1;

        /// <summary>Where PlayerPrefs and screenshots go; PERSISTENT_DATA_PATH overrides the default.</summary>
        public static string DataPath = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH")
            ?? System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Dispatch");

        public static readonly HashSet<KeyCode> KeysDown = new HashSet<KeyCode>();
        public static readonly Dictionary<string, float> Axes = new Dictionary<string, float>();
        public static Vector3 MousePosition;
        public static Vector2 ScrollDelta;

        static readonly List<GameObject> sceneRoots = new List<GameObject>(), keptRoots = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<GameObject> toDestroy = new List<GameObject>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static int suspended;
        static int pendingScene = -1;
        static long frameCount;
        static double time;
        internal static float timeScale = 1f;

        /// <summary>Every loaded root: the kept (DontDestroyOnLoad) ones, then the active scene's.</summary>
        public static IEnumerable<GameObject> Roots => keptRoots.Concat(sceneRoots).ToArray();

        /// <summary>A fresh start: everything loaded is destroyed, then build index 0 loads.</summary>
        public static void Boot()
        {
            foreach (var go in Roots) DestroyNow(go);
            sceneRoots.Clear(); keptRoots.Clear(); behaviours.Clear(); coroutines.Clear(); toDestroy.Clear();
            time = 0; frameCount = 0; timeScale = 1f; QuitRequested = false;
            KeysDown.Clear(); Axes.Clear(); MousePosition = Vector3.zero; ScrollDelta = Vector2.zero;
            PlayerPrefs.Load();
            pendingScene = 0;
            LoadPending();
        }

        /// <summary>One frame: a pending scene load, Start, Update, coroutines, end of frame, destroys.</summary>
        public static void Frame()
        {
            LoadPending();
            frameCount++;
            var list = behaviours.ToArray();
            foreach (var mb in list)
            {
                if (!Runs(mb) || mb.started) continue;
                mb.started = true;
                if (Send(mb, "Start") is IEnumerator routine) StartCoroutine(mb, routine);
            }
            foreach (var mb in list) if (Runs(mb) && mb.started) Send(mb, "Update");
            Resume(false);
            Resume(true);
            foreach (var go in toDestroy.ToArray()) DestroyNow(go);
            toDestroy.Clear();
            time += Time.deltaTime;
            KeysDown.Clear();
            ScrollDelta = Vector2.zero;
        }

        /// <summary>Marks a built object as an asset (a prefab): out of the scene, sent no messages.</summary>
        public static void MakeAsset(GameObject go)
        {
            RemoveRoot(go);
            Each(go, o =>
            {
                o.asset = true;
                foreach (var c in o.components) if (c is MonoBehaviour mb) behaviours.Remove(mb);
            });
        }

        internal static void LoadScene(int index) => pendingScene = index;

        static void LoadPending()
        {
            if (pendingScene < 0) return;
            int index = pendingScene;
            pendingScene = -1;
            foreach (var go in sceneRoots.ToArray()) DestroyNow(go);
            EventSystem.current = new EventSystem();
            ActiveScene = index;
            suspended++;
            try { Scenes[index](); }
            finally { suspended--; }
            foreach (var go in sceneRoots.ToArray()) if (go.active) Activate(go);
        }

        static bool Live(GameObject go) => suspended == 0 && !go.asset && !go.destroyed;
        static bool Runs(MonoBehaviour mb) => !mb.destroyed && !mb.gameObject.destroyed && mb.awoken && mb.isActiveAndEnabled;

        static void Each(GameObject go, Action<GameObject> action)
        {
            action(go);
            foreach (var child in go.transform.children.ToArray()) Each(child.gameObject, action);
        }

        internal static void AddRoot(GameObject go) => sceneRoots.Add(go);
        internal static void RemoveRoot(GameObject go) { if (!sceneRoots.Remove(go)) keptRoots.Remove(go); }

        internal static void DontDestroyOnLoad(Object target)
        {
            var go = GameObject.Of(target);
            if (go.transform.parent == null && sceneRoots.Remove(go)) keptRoots.Add(go);
        }

        internal static void Added(Component c)
        {
            if (!(c is MonoBehaviour mb) || c.gameObject.asset) return;
            behaviours.Add(mb);
            if (Live(c.gameObject) && c.gameObject.activeInHierarchy) Wake(mb);
        }

        static void Wake(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                Send(mb, "Awake");
            }
            if (mb.enabled && !mb.live && mb.gameObject.activeInHierarchy)
            {
                mb.live = true;
                Send(mb, "OnEnable");
            }
        }

        internal static void ActiveChanged(GameObject go, bool active)
        {
            if (!Live(go)) return;
            if (active) Activate(go); else Deactivate(go);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (!(b is MonoBehaviour mb) || !Live(b.gameObject) || !mb.awoken || !b.gameObject.activeInHierarchy) return;
            if (mb.enabled) Wake(mb);
            else if (mb.live)
            {
                mb.live = false;
                Send(mb, "OnDisable");
            }
        }

        /// <summary>Awake (once) and OnEnable, down the newly active part of the hierarchy.</summary>
        static void Activate(GameObject go)
        {
            foreach (var c in go.components.ToArray())
                if (c is MonoBehaviour mb && go.activeInHierarchy && !mb.destroyed) Wake(mb);
            foreach (var child in go.transform.children.ToArray())
                if (child.gameObject.active && go.activeInHierarchy) Activate(child.gameObject);
        }

        /// <summary>OnDisable down the hierarchy; an inactive object's coroutines end.</summary>
        static void Deactivate(GameObject go)
        {
            Each(go, o =>
            {
                foreach (var c in o.components.ToArray())
                {
                    if (!(c is MonoBehaviour mb)) continue;
                    foreach (var routine in coroutines) if (routine.owner == mb) routine.done = true;
                    if (!mb.live) continue;
                    mb.live = false;
                    Send(mb, "OnDisable");
                }
            });
        }

        internal static void Destroy(Object obj)
        {
            if (obj is GameObject go && !toDestroy.Contains(go)) toDestroy.Add(go);
        }

        static void DestroyNow(GameObject go)
        {
            if (go.destroyed) return;
            if (!go.asset && go.activeInHierarchy) Deactivate(go);
            Each(go, o =>
            {
                foreach (var c in o.components)
                    if (c is MonoBehaviour mb && mb.awoken && !o.asset) Send(mb, "OnDestroy");
                foreach (var c in o.components)
                {
                    c.destroyed = true;
                    if (c is MonoBehaviour mb) behaviours.Remove(mb);
                }
                o.destroyed = true;
            });
            var parent = go.transform.parent_;
            if (parent != null) parent.children.Remove(go.transform); else RemoveRoot(go);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        static void Resume(bool endOfFrame)
        {
            foreach (var c in coroutines.ToArray())
            {
                if (c.done || c.owner == null) { c.done = true; continue; }
                bool due = endOfFrame ? c.waiting is WaitForEndOfFrame
                    : c.waiting is WaitForSeconds ? time >= c.until
                    : !(c.waiting is WaitForEndOfFrame) && c.frame < frameCount;
                if (due) Advance(c);
            }
            coroutines.RemoveAll(c => c.done);
        }

        static void Advance(Coroutine c)
        {
            try
            {
                if (!c.routine.MoveNext()) { c.done = true; return; }
            }
            catch (Exception e)
            {
                Log(e);
                c.done = true;
                return;
            }
            c.waiting = c.routine.Current;
            c.frame = frameCount;
            if (c.waiting is WaitForSeconds wait) c.until = time + wait.seconds;
        }

        /// <summary>Sends a message to the most derived class that declares it, whatever its access.</summary>
        internal static object Send(MonoBehaviour mb, string name)
        {
            var key = (mb.GetType(), name);
            if (!messages.TryGetValue(key, out var method))
            {
                for (var t = mb.GetType(); method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    method = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                messages[key] = method;
            }
            object result = null;
            if (method != null) Guard(() => result = method.Invoke(mb, null));
            return result;
        }

        /// <summary>Runs script code as Unity does: an exception is logged and the game goes on.</summary>
        public static void Guard(Action action)
        {
            try { action(); }
            catch (TargetInvocationException e) { Log(e.InnerException); }
            catch (Exception e) { Log(e); }
        }

        static void Log(Exception e) => Console.Error.WriteLine(e);

        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || f.IsDefined(typeof(SerializeField)))
                        && !typeof(Delegate).IsAssignableFrom(f.FieldType))
                        yield return f;
        }

        /// <summary>Serialized arrays, lists, events and plain classes are never null, as a scene gives them.</summary>
        internal static void DefaultSerialized(object target)
        {
            foreach (var f in SerializedFields(target.GetType()))
            {
                var t = f.FieldType;
                if (f.GetValue(target) != null || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) continue;
                if (t.IsArray) f.SetValue(target, Array.CreateInstance(t.GetElementType(), 0));
                else if (!t.IsValueType && !t.IsAbstract && (t.IsGenericType || t.IsDefined(typeof(SerializableAttribute), false)))
                    f.SetValue(target, Activator.CreateInstance(t, true));
            }
        }

        /// <summary>
        /// Instantiate: copies the object with its children and components; references inside the
        /// copied hierarchy point at the copies, and a copied UnityEvent has no listeners.
        /// </summary>
        internal static T Clone<T>(T original, Transform parent) where T : Object
        {
            var map = new Dictionary<Object, Object>();
            GameObject copy;
            suspended++;
            try
            {
                copy = CopyTree(GameObject.Of(original), parent, map);
                foreach (var pair in map)
                    if (pair.Key is Component c)
                        foreach (var f in SerializedFields(c.GetType())) f.SetValue(pair.Value, CopyValue(f.GetValue(c), map));
            }
            finally { suspended--; }
            if (Live(copy) && copy.activeInHierarchy) Activate(copy);
            return (T)map[original];
        }

        static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name) { active = source.active };
            if (parent != null) go.transform.parent = parent;
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (var c in source.components.Skip(1)) map[c] = go.AddComponent(c.GetType());
            foreach (var child in source.transform.children) CopyTree(child.gameObject, go.transform, map);
            return go;
        }

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var copy) ? copy : o;
                case string _: return value;
                case Events.UnityEventBase e: return Activator.CreateInstance(e.GetType());
                case Array a:
                    var array = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) array.SetValue(CopyValue(a.GetValue(i), map), i);
                    return array;
                case IList l when l.GetType().IsGenericType:
                    var list = (IList)Activator.CreateInstance(l.GetType());
                    foreach (var item in l) list.Add(CopyValue(item, map));
                    return list;
            }
            var t = value.GetType();
            if (t.IsPrimitive || t.IsEnum || (t.IsValueType && t.Namespace == "UnityEngine")) return value;
            if (!t.IsValueType && !t.IsDefined(typeof(SerializableAttribute), false)) return null;
            var result = Activator.CreateInstance(t, true);
            foreach (var f in SerializedFields(t)) f.SetValue(result, CopyValue(f.GetValue(value), map));
            return result;
        }
    }
}
