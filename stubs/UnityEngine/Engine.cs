// Stand-in for the Unity engine (UnityEngine), not Unity itself: the player loop. Not a Unity API; the
// host drives it. It keeps the live objects, calls the scripts' messages by reflection as Unity does
// (Awake, OnEnable, Start, Update, OnDisable, OnDestroy, OnTriggerEnter2D/Stay2D/Exit2D), runs
// coroutines on a simulated clock of 1/60 s a frame, loads the host's scenes and prefabs, and
// destroys objects at the end of the frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        public const int Persistent = -1;

        /// <summary>The build list: scene names in build-index order, each with the code that builds it.</summary>
        public static readonly List<KeyValuePair<string, Action>> BuildList = new List<KeyValuePair<string, Action>>();
        /// <summary>Resources paths of prefabs, each with the code that builds the asset once.</summary>
        public static readonly Dictionary<string, Func<GameObject>> Prefabs = new Dictionary<string, Func<GameObject>>();
        /// <summary>Where the engine prints what happens; the host prints to the console, tests collect.</summary>
        public static Action<string> Output = Console.WriteLine;
        /// <summary>Exceptions thrown by the scripts, and the engine's own errors.</summary>
        public static readonly List<string> Errors = new List<string>();
        /// <summary>Called once a frame after Update (the tween library's clock).</summary>
        public static event Action OnFrame;
        /// <summary>Called by Reset, for the libraries that keep their own state.</summary>
        public static event Action OnReset;

        static readonly List<Transform> s_roots = new List<Transform>();
        static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        static readonly List<Object> s_destroyQueue = new List<Object>();
        static readonly Dictionary<string, Object> s_assets = new Dictionary<string, Object>();
        static readonly Dictionary<string, MethodInfo> s_methods = new Dictionary<string, MethodInfo>();
        static HashSet<(Collider2D, Collider2D)> s_contacts = new HashSet<(Collider2D, Collider2D)>();
        static Scene s_scene;
        static int s_lastHandle;
        static int s_suspended;
        static bool s_buildingAsset;
        static string s_pendingScene;
        static AsyncOperation s_pendingOp;

        internal static Scene ActiveScene { get { return s_scene; } }
        internal static int NewObjectScene { get { return s_buildingAsset ? 0 : s_scene.handle; } }

        public static void Log(string line) { Output(line); }

        public static void Error(string message)
        {
            Errors.Add(message);
            Output("error: " + message);
        }

        /// <summary>Back to an empty player: no objects, no scene, time 0 (tests start from here).</summary>
        public static void Reset()
        {
            // A script's OnDestroy may make a new object (a lazy singleton): it goes in the next round.
            while (s_roots.Count > 0)
                foreach (var root in s_roots.ToArray()) DoDestroy(root.gameObject);
            s_coroutines.Clear();
            s_destroyQueue.Clear();
            s_assets.Clear();
            s_contacts.Clear();
            // Objects made before the first scene loads belong to an empty scene of their own.
            s_scene = new Scene(null, -1, ++s_lastHandle);
            s_pendingScene = null;
            s_pendingOp = null;
            s_suspended = 0;
            Errors.Clear();
            Time.Reset();
            Input.EndFrame();
            AudioListener.volume = 1;
            AudioListener.pause = false;
            Application.Reset();
            if (OnReset != null) OnReset();
        }

        /// <summary>Loads the first scene of the build list.</summary>
        public static void Start()
        {
            s_pendingScene = BuildList[0].Key;
            LoadPending();
        }

        /// <summary>One frame: time, triggers, Start, Update, coroutines, tweens, end of frame, destroys, scene load.</summary>
        public static void Step()
        {
            // Trigger contacts are checked once a frame, before Start and Update, on this frame
            // clock; Unity checks them in its fixed physics steps instead.
            Time.Advance();
            Physics();
            foreach (var mb in Behaviours())
                if (!mb.m_started && mb.m_awoken && mb.m_enabled && Alive(mb))
                {
                    mb.m_started = true;
                    var routine = Message(mb, "Start") as IEnumerator;
                    if (routine != null) StartCoroutine(mb, routine);
                }
            foreach (var mb in Behaviours())
                if (mb.m_started && mb.m_enabled && Alive(mb)) Message(mb, "Update");
            RunCoroutines(false);
            if (OnFrame != null) OnFrame();
            RunCoroutines(true);
            foreach (var o in s_destroyQueue.ToArray()) DoDestroy(o);
            s_destroyQueue.Clear();
            if (s_pendingScene != null) LoadPending();
            Input.EndFrame();
        }

        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds * 60);
            for (int i = 0; i < frames && !Application.hasQuit; i++) Step();
        }

        static bool Alive(Component c) { return c && c.gameObject.live && c.gameObject.activeInHierarchy; }

        // ---- the hierarchy ----

        internal static void AddRoot(Transform t) { if (!s_roots.Contains(t)) s_roots.Add(t); }
        internal static void RemoveRoot(Transform t) { s_roots.Remove(t); }
        internal static void SetLastRoot(Transform t) { if (s_roots.Remove(t)) s_roots.Add(t); }

        /// <summary>Every live transform, roots in order, each followed by its children.</summary>
        public static IEnumerable<Transform> LiveTransforms()
        {
            foreach (var root in s_roots.ToArray())
                foreach (var t in Tree(root))
                    if (t.gameObject.live) yield return t;
        }

        static IEnumerable<Transform> Tree(Transform t)
        {
            yield return t;
            foreach (var c in t.m_children.ToArray())
                foreach (var d in Tree(c)) yield return d;
        }

        static List<MonoBehaviour> Behaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (var t in LiveTransforms())
                foreach (var c in t.gameObject.m_components)
                    if (c is MonoBehaviour) list.Add((MonoBehaviour)c);
            return list;
        }

        // ---- messages ----

        internal static MethodInfo FindMethod(Type type, string name)
        {
            string key = type.FullName + "." + name;
            MethodInfo found;
            if (s_methods.TryGetValue(key, out found)) return found;
            for (var t = type; t != null && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .FirstOrDefault(m => m.Name == name);
            s_methods[key] = found;
            return found;
        }

        internal static object Call(object target, MethodInfo m, object[] args)
        {
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Error(m.DeclaringType.Name + "." + m.Name + ": " + e.InnerException);
                return null;
            }
        }

        /// <summary>Calls a script's message by name if it has one.</summary>
        public static object Message(Component c, string name, params object[] args)
        {
            var m = FindMethod(c.GetType(), name);
            if (m == null) return null;
            return Call(c, m, m.GetParameters().Length == 0 ? null : args);
        }

        // ---- lifecycle ----

        internal static void Added(Component c)
        {
            var mb = c as MonoBehaviour;
            if (mb != null && s_suspended == 0 && c.gameObject.live && c.gameObject.activeInHierarchy) Wake(mb);
        }

        static void Wake(MonoBehaviour mb)
        {
            if (!mb.m_awoken)
            {
                mb.m_awoken = true;
                Message(mb, "Awake");
            }
            if (mb.m_enabled && Alive(mb)) Message(mb, "OnEnable");
        }

        static void Activate(Transform t)
        {
            if (!t.gameObject.live || !t.gameObject.activeInHierarchy) return;
            foreach (var c in t.gameObject.m_components.ToArray())
                if (c is MonoBehaviour && !c.m_destroyed && t.gameObject.activeInHierarchy) Wake((MonoBehaviour)c);
            foreach (var child in t.m_children.ToArray()) Activate(child);
        }

        static void Deactivate(Transform t)
        {
            foreach (var c in t.gameObject.m_components.ToArray())
            {
                var mb = c as MonoBehaviour;
                if (mb == null || mb.m_destroyed) continue;
                StopCoroutines(mb, null);
                if (mb.m_awoken && mb.m_enabled) Message(mb, "OnDisable");
            }
            foreach (var child in t.m_children.ToArray())
                if (child.gameObject.m_active) Deactivate(child);
        }

        internal static void ActiveChanged(GameObject go, bool was)
        {
            if (!go.live || s_suspended > 0 || was == go.activeInHierarchy) return;
            if (was) Deactivate(go.transform);
            else Activate(go.transform);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            var mb = b as MonoBehaviour;
            if (mb == null || !mb.m_awoken || s_suspended > 0 || !Alive(mb)) return;
            Message(mb, mb.m_enabled ? "OnEnable" : "OnDisable");
        }

        internal static void Destroy(Object obj, bool immediate)
        {
            if (!obj) return;
            if (immediate) DoDestroy(obj);
            else if (!s_destroyQueue.Contains(obj)) s_destroyQueue.Add(obj);
        }

        static void DoDestroy(Object obj)
        {
            if (!obj) return;
            var go = obj as GameObject;
            var comp = obj as Component;
            if (go != null)
            {
                if (go.live && go.activeInHierarchy) Deactivate(go.transform);
                var tree = Tree(go.transform).ToList();
                foreach (var t in tree)
                    foreach (var c in t.gameObject.m_components.ToArray())
                    {
                        var mb = c as MonoBehaviour;
                        if (mb != null && mb.m_awoken && go.live) Message(mb, "OnDestroy");
                        c.m_destroyed = true;
                    }
                foreach (var t in tree) t.gameObject.m_destroyed = true;
                var parent = go.transform.m_parent;
                if (parent != null) parent.m_children.Remove(go.transform);
                else s_roots.Remove(go.transform);
            }
            else if (comp != null && !(comp is Transform))
            {
                var mb = comp as MonoBehaviour;
                if (mb != null && mb.m_awoken && comp.gameObject.live)
                {
                    StopCoroutines(mb, null);
                    if (mb.m_enabled && comp.gameObject.activeInHierarchy) Message(mb, "OnDisable");
                    Message(mb, "OnDestroy");
                }
                comp.m_destroyed = true;
                comp.gameObject.m_components.Remove(comp);
            }
            else obj.m_destroyed = true;
        }

        // ---- instantiation ----

        internal static Object Instantiate(Object original)
        {
            var srcGo = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            s_suspended++;
            GameObject copy;
            try
            {
                copy = CloneTree(srcGo.transform, null, map).gameObject;
                foreach (var pair in map)
                    if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map);
                copy.transform.m_localPosition = srcGo.transform.position;
                copy.transform.m_localRotation = srcGo.transform.rotation;
                copy.transform.m_localScale = srcGo.transform.lossyScale;
                copy.m_name = srcGo.m_name + "(Clone)";
            }
            finally
            {
                s_suspended--;
            }
            if (s_suspended == 0) Activate(copy.transform);
            return map[original];
        }

        static Transform CloneTree(Transform src, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject();
            go.m_name = src.gameObject.m_name;
            go.m_active = src.gameObject.m_active;
            go.tag = src.gameObject.tag;
            go.m_scene = s_scene.handle;
            map[src.gameObject] = go;
            foreach (var c in src.gameObject.m_components)
            {
                if (c.m_destroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(copy);
                map[c] = copy;
            }
            var t = go.transform;
            t.m_parent = parent;
            if (parent != null) parent.m_children.Add(t);
            else AddRoot(t);
            foreach (var child in src.m_children) CloneTree(child, t, map);
            return t;
        }

        /// <summary>
        /// Copies what Unity serializes: a script's public fields (the engine's own components keep all
        /// their state), object references remapped into the copy; events and delegates are not copied.
        /// </summary>
        static void CopyFields(Object src, Object dst, Dictionary<Object, Object> map)
        {
            for (var type = src.GetType(); type != typeof(Object); type = type.BaseType)
            {
                bool engineType = type.Assembly == typeof(Object).Assembly;
                foreach (var f in type.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    // Only the public fields of scripts are copied, so a private field marked
                    // SerializeField keeps the value the new instance was constructed with,
                    // whereas Unity's Instantiate copies such fields too.
                    if (f.IsNotSerialized || f.IsInitOnly || (!engineType && !f.IsPublic) || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    f.SetValue(dst, CopyValue(f.GetValue(src), map));
                }
            }
        }

        static object CopyValue(object v, Dictionary<Object, Object> map)
        {
            if (v == null) return null;
            var o = v as Object;
            if (!ReferenceEquals(o, null))
            {
                Object mapped;
                return map.TryGetValue(o, out mapped) ? mapped : o;
            }
            var e = v as Events.UnityEventBase;
            if (e != null) return e.Copy(x => (Object)CopyValue(x, map));
            var arr = v as Array;
            if (arr != null)
            {
                var copy = Array.CreateInstance(arr.GetType().GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) copy.SetValue(CopyValue(arr.GetValue(i), map), i);
                return copy;
            }
            var list = v as IList;
            if (list != null && v.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(v.GetType());
                foreach (var item in list) copy.Add(CopyValue(item, map));
                return copy;
            }
            return v;
        }

        // ---- assets ----

        /// <summary>Builds the prefab assets registered under the path, once; an asset is never live.</summary>
        internal static Object LoadAsset(string path, Type type)
        {
            Object asset;
            string key = type.Name + ":" + path;
            if (s_assets.TryGetValue(key, out asset)) return asset;
            // A sprite or audio clip asset is made for any path, with no registry lookup, whereas
            // Unity's Resources.Load gives null for a path that has no asset.
            if (typeof(Sprite).IsAssignableFrom(type)) asset = Sprite.Placeholder(path);
            else if (typeof(AudioClip).IsAssignableFrom(type)) asset = new AudioClip(path);
            else
            {
                Func<GameObject> build;
                if (!Prefabs.TryGetValue(path, out build)) return null;
                GameObject go;
                if (s_assets.TryGetValue("GameObject:" + path, out asset)) go = (GameObject)asset;
                else
                {
                    s_buildingAsset = true;
                    try { go = build(); }
                    finally { s_buildingAsset = false; }
                    s_assets["GameObject:" + path] = go;
                }
                asset = type == typeof(GameObject) ? go : (Object)go.GetComponent(type);
            }
            s_assets[key] = asset;
            return asset;
        }

        // ---- scenes ----

        internal static int BuildIndex(string name) { return BuildList.FindIndex(s => s.Key == name); }

        internal static void RequestLoad(string name, AsyncOperation op)
        {
            s_pendingScene = name;
            s_pendingOp = op;
        }

        static void LoadPending()
        {
            string name = s_pendingScene;
            var op = s_pendingOp;
            s_pendingScene = null;
            s_pendingOp = null;
            int index = BuildIndex(name);
            if (index < 0)
            {
                Error("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            foreach (var root in s_roots.ToArray())
                if (root.gameObject.m_scene == s_scene.handle) DoDestroy(root.gameObject);
            s_scene = new Scene(name, index, ++s_lastHandle);
            Log("scene: " + name);
            s_suspended++;
            try { BuildList[index].Value(); }
            finally { s_suspended--; }
            foreach (var root in s_roots.ToArray())
                if (root.gameObject.m_scene == s_scene.handle) Activate(root);
            if (op != null) op.Finish();
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner || !owner.gameObject.activeInHierarchy)
            {
                Error("Coroutine couldn't be started because the game object '" + (owner ? owner.name : "null") + "' is inactive!");
                return null;
            }
            var c = new Coroutine(owner, routine);
            Advance(c);
            if (!c.done) s_coroutines.Add(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Coroutine only)
        {
            if (only != null) Stop(only);
            else
                foreach (var c in s_coroutines.ToArray())
                    if (c.owner == (object)owner) Stop(c);
        }

        static void Stop(Coroutine c)
        {
            c.done = true;
            s_coroutines.Remove(c);
        }

        static void Advance(Coroutine c)
        {
            while (!c.done)
            {
                if (c.stack.Count == 0) { c.done = true; break; }
                var top = c.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e)
                {
                    Error("coroutine of " + c.owner.GetType().Name + ": " + e);
                    c.done = true;
                    break;
                }
                if (c.done) break;
                if (!more) { c.stack.Pop(); continue; }
                var y = top.Current;
                var nested = y as IEnumerator;
                if (nested != null) { c.stack.Push(nested); continue; }
                c.wait = y;
                c.waitFrame = Time.frameCount;
                var seconds = y as WaitForSeconds;
                if (seconds != null) c.resumeAt = Time.time + seconds.seconds;
                return;
            }
            s_coroutines.Remove(c);
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var c in s_coroutines.ToArray())
            {
                if (c.done) continue;
                if (!Alive(c.owner)) { Stop(c); continue; }
                if ((c.wait is WaitForEndOfFrame) != endOfFrame || !Ready(c)) continue;
                Advance(c);
            }
        }

        static bool Ready(Coroutine c)
        {
            var w = c.wait;
            if (w is WaitForEndOfFrame) return true;
            if (w is WaitForSeconds) return Time.time + 1e-4f >= c.resumeAt;
            if (w is Coroutine) return ((Coroutine)w).done;
            if (w is AsyncOperation) return ((AsyncOperation)w).isDone;
            return Time.frameCount > c.waitFrame;
        }

        // ---- 2D triggers ----

        static void Physics()
        {
            var colliders = new List<Collider2D>();
            foreach (var t in LiveTransforms())
                if (t.gameObject.activeInHierarchy)
                    foreach (var c in t.gameObject.m_components)
                        if (c is Collider2D && ((Collider2D)c).enabled) colliders.Add((Collider2D)c);
            var now = new HashSet<(Collider2D, Collider2D)>();
            // Any two enabled colliders on different objects that overlap count as a contact, with
            // no isTrigger or Rigidbody2D check, while Unity sends trigger messages only when one
            // collider is a trigger and a Rigidbody2D is involved.
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                    if (colliders[i].gameObject != colliders[j].gameObject && colliders[i].Overlaps(colliders[j]))
                        now.Add((colliders[i], colliders[j]));
            var before = s_contacts;
            s_contacts = now;
            foreach (var pair in before)
                if (!now.Contains(pair) && pair.Item1 && pair.Item2) Trigger(pair, "OnTriggerExit2D");
            foreach (var pair in now)
                Trigger(pair, before.Contains(pair) ? "OnTriggerStay2D" : "OnTriggerEnter2D");
        }

        /// <summary>Trigger messages reach disabled scripts too, as in Unity.</summary>
        static void Trigger((Collider2D, Collider2D) pair, string message)
        {
            foreach (var c in pair.Item1.gameObject.m_components.ToArray())
                if (c is MonoBehaviour && pair.Item2) Message(c, message, pair.Item2);
            foreach (var c in pair.Item2.gameObject.m_components.ToArray())
                if (c is MonoBehaviour && pair.Item1) Message(c, message, pair.Item1);
        }
    }
}
