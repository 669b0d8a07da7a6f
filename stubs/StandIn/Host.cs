// Stand-in for the Unity engine: the host side that the start and the tests drive. It runs the player
// loop one frame at a time, loads scenes with the builders registered for their names, builds the
// prefabs that Resources.Load hands out, and records what a player would see and hear.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using Object = UnityEngine.Object;

namespace StandIn
{
    public static class Host
    {
        static readonly List<GameObject> _objects = new List<GameObject>();
        static readonly List<Transform> _roots = new List<Transform>();
        static readonly HashSet<Object> _toDestroy = new HashSet<Object>();
        static readonly List<Coroutine> _coroutines = new List<Coroutine>();
        static readonly List<(MonoBehaviour owner, MethodInfo method, float due)> _invokes = new List<(MonoBehaviour, MethodInfo, float)>();
        static readonly Dictionary<string, Action> _scenes = new Dictionary<string, Action>();
        static readonly Dictionary<string, Func<GameObject>> _prefabBuilders = new Dictionary<string, Func<GameObject>>();
        static readonly Dictionary<string, GameObject> _prefabs = new Dictionary<string, GameObject>();
        static readonly Dictionary<(Type, string), MethodInfo> _messages = new Dictionary<(Type, string), MethodInfo>();
        static int _suspended;
        static string _pendingScene;

        /// <summary>What a player would see and hear, in order: scene loads, sounds, opened addresses.</summary>
        public static readonly List<string> Events = new List<string>();
        /// <summary>Exceptions thrown by the game's code; the loop goes on past them, as Unity's does.</summary>
        public static readonly List<Exception> Errors = new List<Exception>();
        /// <summary>Where events are echoed as they happen (the example sets the console).</summary>
        public static TextWriter Output;
        public static bool QuitRequested { get; internal set; }
        public static string ActiveScene { get; private set; }
        internal static bool BuildingPrefab { get; private set; }
        internal static int FrameCount { get; private set; }
        internal static string DataFolder { get; private set; }
        internal static IReadOnlyList<GameObject> Objects => _objects;

        /// <summary>Starts a new world: no objects, time zero, no input, and the given data folder.</summary>
        public static void Reset(string dataFolder)
        {
            foreach (var root in _roots.ToArray()) DestroyNow(root.gameObject);
            _objects.Clear(); _roots.Clear(); _toDestroy.Clear(); _coroutines.Clear(); _invokes.Clear();
            _prefabs.Clear(); Events.Clear(); Errors.Clear();
            _suspended = 0; _pendingScene = null; ActiveScene = null; QuitRequested = false; FrameCount = 0;
            DataFolder = dataFolder;
            Directory.CreateDirectory(dataFolder);
            Time.Reset();
            Input.Reset();
            // Random is seeded with zero on every reset, so each run draws the same numbers,
            // whereas Unity seeds Random differently at each launch.
            UnityEngine.Random.InitState(0);
            PlayerPrefs.Load();
            PluginManager.Reset();
            var camera = new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" };
            camera.transform.position = new Vector3(0, 0, -10);
            // This camera is kept through every scene load, so Camera.main stays the same object,
            // whereas a camera placed in a Unity scene is unloaded with that scene.
            KeepOnLoad(camera);
        }

        /// <summary>The first live component of this type, in hierarchy order.</summary>
        public static T Find<T>() => (T)(object)Find(typeof(T));
        public static Component Find(Type type) =>
            HierarchyOrder().Select(g => g.GetComponent(type)).FirstOrDefault(c => c != null);

        public static void RegisterScene(string name, Action build) => _scenes[name] = build;
        public static void RegisterPrefab(string path, Func<GameObject> build) => _prefabBuilders[path] = build;

        public static void Report(string line)
        {
            Events.Add(line);
            Output?.WriteLine(line);
        }

        /// <summary>Loads a scene now, as the first scene of a run.</summary>
        public static void LoadScene(string name)
        {
            _pendingScene = name;
            LoadPendingScene();
        }

        internal static void RequestScene(string name) => _pendingScene = name;

        /// <summary>Runs one frame of the player loop, dt seconds long.</summary>
        public static void Step(float dt)
        {
            FrameCount++;
            Time.Advance(dt);
            Input.BeginFrame();
            EventSystem.Process();
            StartPending();
            Physics2D.Simulate(dt);
            // Only Update is sent to the behaviours here; unlike Unity, no FixedUpdate or
            // LateUpdate runs, and 2D physics is simulated once per frame over the whole dt rather
            // than in fixed steps.
            foreach (var mb in Behaviours())
                if (mb._started && mb._onEnabled && !mb._destroyed) Call(mb, "Update");
            RunInvokes();
            RunCoroutines();
            foreach (var o in _toDestroy.ToArray()) DestroyNow(o);
            _toDestroy.Clear();
            if (_pendingScene != null) LoadPendingScene();
            Input.EndFrame();
        }

        /// <summary>Runs frames of dt seconds until the given seconds have passed or the game quits.</summary>
        public static void Run(float seconds, float dt = 1f / 30)
        {
            for (float t = 0; t < seconds - 1e-4f && !QuitRequested; t += dt) Step(dt);
        }

        // ---- objects and their life ----

        internal static void Register(GameObject g)
        {
            if (g._prefab) return;
            _objects.Add(g);
            _roots.Add(g.transform);
        }

        internal static List<Transform> RootsOf(GameObject g) => g._prefab ? new List<Transform>() : _roots;

        internal static void Reparented(GameObject g, bool wasRoot)
        {
            if (g._prefab) return;
            bool isRoot = g.transform.parent == null;
            if (wasRoot && !isRoot) _roots.Remove(g.transform);
            if (!wasRoot && isRoot) _roots.Add(g.transform);
            SyncTree(g);
        }

        /// <summary>Every live behaviour, in hierarchy order.</summary>
        static List<MonoBehaviour> Behaviours()
        {
            var list = new List<MonoBehaviour>();
            void Walk(Transform t)
            {
                foreach (var c in t.gameObject.components) if (c is MonoBehaviour mb) list.Add(mb);
                foreach (var child in t._children.ToArray()) Walk(child);
            }
            foreach (var r in _roots.ToArray()) Walk(r);
            return list;
        }

        /// <summary>Every live object, in hierarchy order; the last one is drawn on top.</summary>
        internal static List<GameObject> HierarchyOrder()
        {
            var list = new List<GameObject>();
            void Walk(Transform t)
            {
                list.Add(t.gameObject);
                foreach (var child in t._children) Walk(child);
            }
            foreach (var r in _roots) Walk(r);
            return list;
        }

        /// <summary>Sends Awake, OnEnable and OnDisable as the behaviour's object and flag now ask.</summary>
        internal static void Sync(Component c)
        {
            if (_suspended > 0 || c._destroyed || !(c is MonoBehaviour mb) || c.gameObject._prefab) return;
            bool active = c.gameObject.activeInHierarchy;
            if (active && !mb._awoken)
            {
                mb._awoken = true;
                Call(mb, "Awake");
            }
            bool enable = active && mb._enabled && !mb._destroyed;
            if (enable && !mb._onEnabled)
            {
                mb._onEnabled = true;
                Call(mb, "OnEnable");
            }
            else if (!enable && mb._onEnabled)
            {
                mb._onEnabled = false;
                Call(mb, "OnDisable");
            }
            if (!active) StopCoroutines(mb);
        }

        internal static void SyncTree(GameObject g)
        {
            foreach (var c in g.components.ToArray()) Sync(c);
            foreach (var child in g.transform._children.ToArray()) SyncTree(child.gameObject);
        }

        static void SyncAll()
        {
            foreach (var r in _roots.ToArray()) SyncTree(r.gameObject);
        }

        static void StartPending()
        {
            for (int pass = 0; pass < 10; pass++)
            {
                var pending = Behaviours().Where(mb => mb._onEnabled && !mb._started).ToList();
                if (pending.Count == 0) return;
                foreach (var mb in pending)
                {
                    if (mb._started || !mb._onEnabled || mb._destroyed) continue;
                    mb._started = true;
                    if (Call(mb, "Start") is IEnumerator routine) StartCoroutine(mb, routine);
                }
            }
        }

        static object Call(MonoBehaviour mb, string message)
        {
            var type = mb.GetType();
            if (!_messages.TryGetValue((type, message), out var method))
            {
                for (var t = type; t != null && t != typeof(MonoBehaviour) && method == null; t = t.BaseType)
                    method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                _messages[(type, message)] = method;
            }
            return method == null ? null : Invoke(mb, method);
        }

        static object Invoke(MonoBehaviour mb, MethodInfo method)
        {
            try
            {
                return method.Invoke(mb, null);
            }
            catch (TargetInvocationException e)
            {
                Fail(e.InnerException);
                return null;
            }
        }

        internal static void Fail(Exception e)
        {
            Errors.Add(e);
            Console.Error.WriteLine(e);
        }

        internal static void Destroy(Object o)
        {
            if (o) _toDestroy.Add(o);
        }

        static void DestroyNow(Object o)
        {
            if (!o) return;
            // Destroying a Transform removes its whole object here, whereas Unity refuses to
            // destroy a Transform and logs an error.
            if (o is Transform t) o = t.gameObject;
            if (o is GameObject g)
            {
                var tree = new List<GameObject>();
                void Walk(GameObject x)
                {
                    tree.Add(x);
                    foreach (var child in x.transform._children) Walk(child.gameObject);
                }
                Walk(g);
                foreach (var x in tree)
                    foreach (var mb in x.components.OfType<MonoBehaviour>().ToList()) Retire(mb);
                foreach (var x in tree)
                {
                    x._destroyed = true;
                    foreach (var c in x.components) c._destroyed = true;
                    _objects.Remove(x);
                    _roots.Remove(x.transform);
                }
                g.transform._parent?._children.Remove(g.transform);
                return;
            }
            if (o is MonoBehaviour behaviour) Retire(behaviour);
            if (o is Component comp) comp.gameObject.components.Remove(comp);
            o._destroyed = true;
        }

        /// <summary>Sends OnDisable and OnDestroy, and stops the behaviour's coroutines and invokes.</summary>
        static void Retire(MonoBehaviour mb)
        {
            if (mb._onEnabled) { mb._onEnabled = false; Call(mb, "OnDisable"); }
            if (mb._awoken) Call(mb, "OnDestroy");
            StopCoroutines(mb);
            CancelInvoke(mb);
        }

        internal static void KeepOnLoad(Object o)
        {
            var g = o as GameObject ?? (o as Component)?.gameObject;
            if (g) g.transform.root.gameObject._keep = true;
        }

        static void LoadPendingScene()
        {
            var name = _pendingScene;
            _pendingScene = null;
            if (!_scenes.TryGetValue(name, out var build))
            {
                // An unknown scene name only adds an event line and leaves the current scene in
                // place; Unity also keeps the scene but logs an error.
                Report($"scene {name} is not available");
                return;
            }
            foreach (var r in _roots.ToArray())
                if (!r.gameObject._keep) DestroyNow(r.gameObject);
            ActiveScene = name;
            Report($"scene {name} loaded");
            Suspended(build);
        }

        /// <summary>Runs the action with Awake and OnEnable held back until it ends, as a scene load does.</summary>
        public static void Suspended(Action build)
        {
            _suspended++;
            try { build(); }
            finally { _suspended--; }
            if (_suspended == 0) SyncAll();
        }

        internal static GameObject LoadPrefab(string path)
        {
            if (_prefabs.TryGetValue(path, out var prefab)) return prefab;
            if (!_prefabBuilders.TryGetValue(path, out var build)) return null;
            BuildingPrefab = true;
            try { prefab = build(); }
            finally { BuildingPrefab = false; }
            prefab.name = path.Substring(path.LastIndexOf('/') + 1);
            return _prefabs[path] = prefab;
        }

        // ---- copies ----

        internal static T Instantiate<T>(T original) where T : Object
        {
            var source = original as GameObject ?? (original as Component)?.gameObject;
            // Only game objects and components can be copied here, whereas Unity's Instantiate
            // also copies other assets such as materials and scriptable objects.
            if (source == null) throw new ArgumentException("Instantiate copies only objects and components");
            var map = new Dictionary<Object, Object>();
            GameObject copy = null;
            _suspended++;
            try
            {
                copy = CloneTree(source, null, map);
                foreach (var pair in map.ToArray())
                    if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
            }
            finally { _suspended--; }
            copy.name = source.name + "(Clone)";
            if (_suspended == 0) SyncTree(copy);
            return original is GameObject ? (T)(Object)copy : (T)map[original];
        }

        static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name) { tag = source.tag, _active = source._active };
            map[source] = copy;
            map[source.transform] = copy.transform;
            var st = (RectTransform)source.transform;
            var ct = (RectTransform)copy.transform;
            if (parent != null) ct.SetParent(parent, false);
            ct.localPosition = st.localPosition;
            ct.localRotation = st.localRotation;
            ct.localScale = st.localScale;
            ct.sizeDelta = st.sizeDelta;
            ct.pivot = st.pivot;
            foreach (var c in source.components.Skip(1))
            {
                var cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc._gameObject = copy;
                cc.name = copy.name;
                if (c is Behaviour b) ((Behaviour)cc)._enabled = b._enabled;
                copy.components.Add(cc);
                map[c] = cc;
            }
            foreach (var child in st._children) CloneTree(child.gameObject, ct, map);
            return copy;
        }

        static readonly Assembly StandInAssembly = typeof(Host).Assembly;

        /// <summary>Copies what Unity serialises: the game's public and [SerializeField] fields, and the
        /// stand-in components' own state. References into the copied tree point at the copies.</summary>
        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (var t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                bool own = t.Assembly == StandInAssembly;
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || (!own && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) || f.GetCustomAttribute<NonSerializedAttribute>() != null) continue;
                    f.SetValue(to, CopyValue(f.GetValue(from), map));
                }
            }
        }

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case Object o: return map.TryGetValue(o, out var mapped) ? mapped : o;
                case Array a:
                    var copy = (Array)a.Clone();
                    for (int i = 0; i < copy.Length; i++) copy.SetValue(CopyValue(copy.GetValue(i), map), i);
                    return copy;
                case UnityEngine.Events.UnityEvent e: return e.Copy(o => (Object)CopyValue(o, map));
                // Other values, including lists and plain serialisable classes, are shared between
                // the original and the copy here, whereas Unity's copy gives the clone its own
                // list or object.
                default: return value;
            }
        }

        // ---- coroutines and invokes ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the game object '{owner.name}' is inactive!");
                return null;
            }
            var co = new Coroutine(owner, routine);
            _coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (var co in _coroutines.Where(c => c.owner == (object)owner).ToList())
            {
                co.done = true;
                _coroutines.Remove(co);
            }
        }

        static void Advance(Coroutine co)
        {
            co.resumeAt = FrameCount;
            while (co.routines.Count > 0)
            {
                var top = co.routines.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Fail(e); more = false; co.routines.Clear(); break; }
                if (!more) { co.routines.Pop(); continue; }
                switch (top.Current)
                {
                    case WaitForSeconds w: co.resumeAt = -(Time.time + w.seconds); return;
                    case Coroutine c: co.waitFor = c; return;
                    case IEnumerator nested: co.routines.Push(nested); continue;
                    default: co.resumeAt = FrameCount; return;
                }
            }
            co.done = true;
            _coroutines.Remove(co);
        }

        static void RunCoroutines()
        {
            foreach (var co in _coroutines.ToArray())
            {
                if (co.done || !_coroutines.Contains(co)) continue;
                if (co.waitFor != null) { if (!co.waitFor.done) continue; co.waitFor = null; }
                // A positive resumeAt is the frame the coroutine last ran (it waits for a later one);
                // a negative one is minus the time at which its WaitForSeconds ends.
                if (co.resumeAt >= 0 ? co.resumeAt >= FrameCount : Time.time + 1e-5f < -co.resumeAt) continue;
                Advance(co);
            }
        }

        internal static void Invoke(MonoBehaviour owner, string methodName, float time)
        {
            MethodInfo method = null;
            for (var t = owner.GetType(); t != null && method == null; t = t.BaseType)
                method = t.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            if (method == null)
            {
                Debug.LogError($"Trying to Invoke method: {owner.GetType().Name}.{methodName} couldn't be called.");
                return;
            }
            _invokes.Add((owner, method, Time.time + time));
        }

        internal static void CancelInvoke(MonoBehaviour owner) => _invokes.RemoveAll(i => i.owner == (object)owner);

        static void RunInvokes()
        {
            foreach (var due in _invokes.Where(i => Time.time + 1e-5f >= i.due).ToList())
            {
                _invokes.Remove(due);
                if (due.owner) Invoke(due.owner, due.method);
            }
        }
    }
}
