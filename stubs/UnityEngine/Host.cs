// Stand-in for the Unity engine's player loop, and the host part that the example and the tests
// drive (not Unity's API): frames, frames for a while, a reset, messages to every behaviour, input
// and the PlayerPrefs file.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public static class Host
    {
        internal sealed class Invocation
        {
            public MonoBehaviour target;
            public string method;
            public float time, rate;
            public bool cancelled;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static int frame;
        internal static bool levelLoaded;
        static float fixedTime;
        static readonly Stopwatch clock = Stopwatch.StartNew();
        static double lastFrame;
        static readonly Dictionary<(Type, string, Type), MethodInfo> methods = new Dictionary<(Type, string, Type), MethodInfo>();

        /// <summary>Raised by Reset with its restart flag, so that plug-in stand-ins start anew too.</summary>
        public static event Action<bool> onReset;

        /// <summary>The length of one frame at Application.targetFrameRate (60 when unset).</summary>
        public static float frameTime => 1f / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 60);

        /// <summary>The file PlayerPrefs are loaded from and saved to; null keeps them in memory.</summary>
        public static string prefsFile { get => PlayerPrefs.file; set => PlayerPrefs.Load(value); }

        /// <summary>One frame of dt seconds.</summary>
        public static void Step(float dt)
        {
            frame++;
            // Real time is simulated here: it grows by the frame's dt whatever the wall clock did,
            // even in paced runs. Unity's realtimeSinceStartup reads the device clock instead.
            Time.realtimeSinceStartup += dt;
            // Nothing limits dt here, so one long Step moves time by the full amount and runs that
            // many fixed steps. Unity, by contrast, clamps a frame's delta to
            // Time.maximumDeltaTime.
            Time.deltaTime = dt * Time.timeScale;
            Time.time += Time.deltaTime;
            if (levelLoaded)
            {
                levelLoaded = false;
                Broadcast("OnLevelWasLoaded");
            }
            foreach (var b in Live<MonoBehaviour>())
                if (!b.started && b.enabled && !b.destroyed)
                {
                    b.started = true;
                    Send(b, "Start");
                }
            for (fixedTime += Time.deltaTime; fixedTime >= 0.02f; fixedTime -= 0.02f)
            {
                Each("FixedUpdate");
                Physics.Step(0.02f);
            }
            Each("Update");
            foreach (var i in invokes.ToList())
            {
                if (i.cancelled || i.time > Time.time) continue;
                if (i.rate < 0 || i.target == null) { i.cancelled = true; invokes.Remove(i); }
                else i.time += i.rate;
                if (i.target != null) Send(i.target, i.method);
            }
            foreach (var c in coroutines.ToList())
                if (c.owner == null || !c.owner.gameObject.activeInHierarchy) c.done = true;
                else if (!c.done && c.Ready) c.Resume();
            coroutines.RemoveAll(c => c.done);
            foreach (var o in destroyQueue.ToList()) DestroyNow(o);
            destroyQueue.Clear();
            Input.EndFrame();
        }

        /// <summary>Frames for a while; paced runs them on the wall clock.</summary>
        public static void Run(float seconds, bool paced = false)
        {
            int n = Math.Max(1, (int)Math.Round(seconds / frameTime));
            for (int i = 0; i < n; i++)
            {
                float dt = frameTime;
                if (paced)
                {
                    double wait = lastFrame + dt - clock.Elapsed.TotalSeconds;
                    if (wait > 0) Thread.Sleep(TimeSpan.FromSeconds(wait));
                    lastFrame = clock.Elapsed.TotalSeconds;
                }
                Step(dt);
            }
        }

        /// <summary>
        /// Destroys every object and clears the clocks, input and in-memory prefs. A restart is the
        /// app starting again on the same machine: outside services keep what they hold.
        /// </summary>
        public static void Reset(bool restart = false)
        {
            foreach (var g in objects.Where(g => g.transform.parent == null).ToList()) DestroyNow(g);
            objects.Clear();
            invokes.Clear();
            coroutines.Clear();
            destroyQueue.Clear();
            frame = 0;
            fixedTime = 0;
            levelLoaded = false;
            Time.time = Time.deltaTime = Time.realtimeSinceStartup = 0;
            Time.timeScale = 1;
            Input.Reset();
            Physics.touching.Clear();
            PlayerPrefs.Load(null);
            Application.targetFrameRate = -1;
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            onReset?.Invoke(restart);
        }

        /// <summary>Sends a message to every live behaviour (e.g. OnApplicationPause, OnApplicationQuit).</summary>
        public static void Broadcast(string message, object value = null)
        {
            foreach (var b in Live<MonoBehaviour>()) Send(b, message, value);
        }

        /// <summary>Puts the mouse at a screen point (pixels, 0,0 bottom left), its button pressed or not.</summary>
        public static void Mouse(float x, float y, bool pressed) => Input.Set(new Vector3(x, y, 0), pressed);

        /// <summary>Presses at one screen point, moves to another over 0.25 s, releases.</summary>
        public static void Drag(float x1, float y1, float x2, float y2, bool paced = false)
        {
            Mouse(x1, y1, true);
            Run(0, paced);
            int frames = (int)Math.Round(0.25f / frameTime);
            for (int i = 1; i <= frames; i++)
            {
                Mouse(x1 + (x2 - x1) * i / frames, y1 + (y2 - y1) * i / frames, true);
                Run(0, paced);
            }
            Mouse(x2, y2, false);
            Run(0, paced);
        }

        /// <summary>Presses a key for the next frame.</summary>
        public static void Key(KeyCode key) => Input.keys.Add(key);

        internal static List<T> Live<T>() => objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToList();

        internal static IEnumerable<GameObject> Tree(GameObject go)
            => new[] { go }.Concat(go.transform.children.ToList().SelectMany(t => Tree(t.gameObject)));

        static void Each(string message)
        {
            foreach (var b in Live<MonoBehaviour>())
                if (b.enabled && b.started && !b.destroyed && b.gameObject.activeInHierarchy) Send(b, message);
        }

        internal static void Wake(Component c)
        {
            c.awoken = true;
            Send(c, "Awake");
            if (c is Behaviour b && b.enabled && !c.destroyed) SetLive(c, true);
        }

        /// <summary>OnEnable when a behaviour comes to life, OnDisable when it leaves it, each once.</summary>
        internal static void SetLive(Component c, bool live)
        {
            if (!(c is Behaviour) || c.live == live) return;
            c.live = live;
            Send(c, live ? "OnEnable" : "OnDisable");
        }

        internal static void Activate(GameObject go, bool on)
        {
            foreach (var c in go.components.ToList())
                if (on && !c.awoken) Wake(c);
                else if (c.awoken) SetLive(c, on && c is Behaviour b && b.enabled);
            foreach (var child in go.transform.children.ToList())
                if (child.gameObject.active) Activate(child.gameObject, on);
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                var tree = Tree(go).ToList();
                if (go.activeInHierarchy) Activate(go, false);
                foreach (var g in tree)
                {
                    foreach (var c in g.components.ToList()) End(c);
                    g.destroyed = true;
                    objects.Remove(g);
                }
                go.transform._parent?.children.Remove(go.transform);
            }
            else if (obj is Component c)
            {
                SetLive(c, false);
                End(c);
                c.gameObject.components.Remove(c);
            }
        }

        static void End(Component c)
        {
            if (c.awoken) Send(c, "OnDestroy");
            c.destroyed = true;
        }

        /// <summary>
        /// Calls a message: found by name on the most derived type first, whatever its access; among
        /// the overloads declared there, the one that fits the value (null: none) is called.
        /// </summary>
        public static bool Send(object target, string name, object value = null)
        {
            var key = (target.GetType(), name, value?.GetType());
            if (!methods.TryGetValue(key, out MethodInfo method))
            {
                for (var t = target.GetType(); t != null && method == null; t = t.BaseType)
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(m => m.Name == name && Fit(m, value) > 0).OrderByDescending(m => Fit(m, value)).FirstOrDefault();
                methods[key] = method;
            }
            if (method == null) return false;
            var p = method.GetParameters();
            try
            {
                method.Invoke(target, p.Length == 0 ? null
                    : new[] { p[0].ParameterType.IsInstanceOfType(value) ? value : Convert.ChangeType(value, p[0].ParameterType, CultureInfo.InvariantCulture) });
            }
            catch (TargetInvocationException e) { Debug.LogError(e.InnerException); }
            return true;
        }

        static int Fit(MethodInfo m, object value)
        {
            var p = m.GetParameters();
            if (p.Length == 0) return value == null ? 3 : 1;
            if (p.Length > 1 || value == null) return 0;
            if (p[0].ParameterType.IsInstanceOfType(value)) return 3;
            return value is IConvertible && p[0].ParameterType.IsPrimitive ? 2 : 0;
        }

        /// <summary>
        /// Unity's serialization gives a script's public fields values even when the scene sets none:
        /// events and serializable classes an instance, lists an empty list, strings "".
        /// </summary>
        internal static void SetSerializedDefaults(Component c)
        {
            foreach (var f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                Type t = f.FieldType;
                if (f.DeclaringType.Assembly == typeof(Host).Assembly || f.GetValue(c) != null || f.IsInitOnly) continue;
                if (t == typeof(string)) f.SetValue(c, "");
                else if (t.IsClass && !t.IsAbstract && !typeof(Object).IsAssignableFrom(t) && t.GetConstructor(Type.EmptyTypes) != null
                    && ((t.Attributes & TypeAttributes.Serializable) != 0 || typeof(Events.UnityEventBase).IsAssignableFrom(t) || t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)))
                    f.SetValue(c, Activator.CreateInstance(t));
            }
        }

        internal static GameObject Copy(GameObject original, Vector3 position, Quaternion rotation)
        {
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject root = Clone(original, null, map);
            foreach (var pair in map)
                if (pair.Key is Component from && !(from is Transform))
                    CopyFields(from, (Component)pair.Value, map);
            root.name = original.name + "(Clone)";
            root.transform.localPosition = position;
            root.transform.localRotation = rotation;
            if (root.active) Activate(root, true);
            return root;
        }

        static GameObject Clone(GameObject from, Transform parent, Dictionary<object, object> map)
        {
            var go = new GameObject(from.name) { tag = from.tag, active = from.active };
            map[from] = go;
            map[from.transform] = go.transform;
            go.transform.localPosition = from.transform.localPosition;
            go.transform.localRotation = from.transform.localRotation;
            go.transform._parent = parent;
            parent?.children.Add(go.transform);
            foreach (var c in from.components.Where(c => !(c is Transform)))
            {
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(copy);
                map[c] = copy;
            }
            foreach (var child in from.transform.children) Clone(child.gameObject, go.transform, map);
            return go;
        }

        /// <summary>Copies the instance fields; references to objects inside the original go to their copies.</summary>
        static void CopyFields(Component from, Component to, Dictionary<object, object> map)
        {
            if (from is Behaviour b) ((Behaviour)to)._enabled = b._enabled;
            // Every instance field is copied, private and unserialized ones too, and values that
            // are not Unity objects are shared with the original; lists get a new list of the same
            // items. Unity's Instantiate copies only serialized fields and gives serializable
            // nested objects their own copies.
            for (var t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object v = f.GetValue(from);
                    if (v is Object o && map.TryGetValue(o, out object mapped)) v = mapped;
                    else if (v is IList list && v.GetType().IsGenericType)
                    {
                        var copy = (IList)Activator.CreateInstance(v.GetType());
                        foreach (var e in list) copy.Add(e is Object eo && map.TryGetValue(eo, out object me) ? me : e);
                        v = copy;
                    }
                    f.SetValue(to, v);
                }
        }
    }
}
