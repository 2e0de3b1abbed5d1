// Stand-in for the Unity player loop (not a Unity type): runs the messages, coroutines, Invoke, scene loads and Destroy of the stand-in, frame by frame, on game time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineHost
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Behaviour> behaviours = new List<Behaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Component> pending = new List<Component>();
        static readonly HashSet<Object> toDestroy = new HashSet<Object>();
        static readonly List<(float time, Action action)> timers = new List<(float, Action)>();
        static List<Action> later = new List<Action>();
        static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        static int deferred;
        static bool fillPending;
        internal static SceneData building;
        internal static CoroutinePhase phase;
        internal static Action onFixedStep;

        class Invocation { public MonoBehaviour target; public string method; public float due, rate; }

        /// <summary>The scene new objects go to: the one being built, else the active one.</summary>
        internal static SceneData TargetScene => building ?? SceneManager.ActiveData;

        /// <summary>Runs the action at the start of the next frame.</summary>
        public static void Later(Action action) { lock (later) later.Add(action); }
        /// <summary>Runs the action once game time has passed the given seconds.</summary>
        public static void After(float seconds, Action action) => timers.Add((Time.time + seconds, action));

        /// <summary>A scene builder names the references its scene leaves empty; the fill keeps them null.</summary>
        public static void LeaveEmpty(Object target, params string[] fields) { foreach (var f in fields) Serializer.KeepNull.Add((target, f)); }

        public static void RunFrames(int frames) { for (int i = 0; i < frames; i++) Frame(); }
        public static void RunSeconds(float seconds) { float end = Time.unscaledTime + seconds; while (Time.unscaledTime < end - 1e-4f) Frame(); }

        public static void Frame()
        {
            Time.Advance();
            List<Action> now;
            lock (later) { now = later; later = new List<Action>(); }
            foreach (var a in now) Guard(a);
            foreach (var t in timers.Where(t => t.time <= Time.time + 1e-4f).ToList()) { timers.Remove(t); Guard(t.action); }
            SceneManager.Step();
            foreach (var b in Live().Where(b => !b.started).ToList())
            {
                if (!b.isActiveAndEnabled || b.started) continue;
                b.started = true;
                Call(b, "Start", null, false);
            }
            phase = CoroutinePhase.Fixed;
            // Exactly one fixed step runs per frame here, whatever the frame's length, whereas
            // Unity runs as many FixedUpdate steps, zero or more, as its fixed timestep fits into
            // the elapsed time.
            Broadcast("FixedUpdate");
            onFixedStep?.Invoke();
            ResumeCoroutines();
            phase = CoroutinePhase.Update;
            Broadcast("Update");
            foreach (var inv in invokes.Where(i => i.due <= Time.time + 1e-4f).ToList())
            {
                if (inv.rate >= 0) inv.due += Math.Max(inv.rate, Time.deltaTime); else invokes.Remove(inv);
                if (!inv.target.destroyed) Call(inv.target, inv.method, null, false);
            }
            ResumeCoroutines();
            Broadcast("LateUpdate");
            // End-of-frame coroutines resume straight after LateUpdate with no rendering between,
            // unlike Unity, where they resume once the frame has been rendered.
            phase = CoroutinePhase.EndOfFrame;
            ResumeCoroutines();
            phase = CoroutinePhase.Update;
            // Destroy takes effect only after the end-of-frame coroutines, so they still see
            // objects destroyed this frame, whereas Unity removes them before rendering, which
            // comes ahead of WaitForEndOfFrame.
            foreach (var o in toDestroy.ToList()) DestroyNow(o);
            toDestroy.Clear();
            PlayerPrefs.SaveIfChanged();
        }

        static IEnumerable<Behaviour> Live() => behaviours.ToList().Where(b => !b.destroyed && b.gameObject.IsLive);
        static void Broadcast(string message)
        {
            foreach (var b in Live()) if (b.started && b.isActiveAndEnabled) Call(b, message, null, false);
        }
        static void ResumeCoroutines()
        {
            foreach (var c in coroutines.ToList()) if (c.Ready()) c.Step();
        }

        /// <summary>Sends OnApplicationPause to every live behaviour, as the host does when the app goes to the background and back.</summary>
        public static void Pause(bool paused) { foreach (var b in Live()) Call(b, "OnApplicationPause", paused, false); }
        /// <summary>
        /// Only sends OnApplicationQuit and calls PlayerPrefs.Save; Frame and RunFrames keep
        /// working afterwards, whereas Unity's player exits after quitting.
        /// </summary>
        public static void Quit()
        {
            foreach (var b in Live()) Call(b, "OnApplicationQuit", null, false);
            PlayerPrefs.Save();
        }

        /// <summary>Destroys every object and forgets scenes, timers and saved preferences in memory, so that a new start begins clean.</summary>
        public static void Reset()
        {
            foreach (var go in objects.ToList()) DestroyNow(go); // each object, also one an OnDestroy unparented
            objects.Clear(); behaviours.Clear(); coroutines.Clear(); pending.Clear(); toDestroy.Clear();
            timers.Clear(); invokes.Clear(); lock (later) later.Clear();
            deferred = 0; building = null;
            SceneManager.Reset();
            PlayerPrefs.Reload();
            Resources.Reset();
            Input.Reset();
            Time.Reset();
        }

        internal static void Guard(Action a)
        {
            try { a(); } catch (Exception e) { Debug.LogException(e); }
        }
        /// <summary>Calls each listener of an event on its own, logging what one throws, as the engine does.</summary>
        internal static void Raise(Delegate d, params object[] args)
        {
            foreach (var listener in d?.GetInvocationList() ?? new Delegate[0])
                Guard(() => { try { listener.DynamicInvoke(args); } catch (TargetInvocationException e) { throw e.InnerException; } });
        }

        internal static MethodInfo FindMethod(Type type, string name, int args)
        {
            var key = (type, name, args);
            if (methods.TryGetValue(key, out var m)) return m;
            for (var t = type; m == null && t != null && t != typeof(Component); t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args && !x.IsGenericMethodDefinition);
            return methods[key] = m;
        }

        /// <summary>Calls a message by name on a behaviour; a returned IEnumerator runs as a coroutine. False when there is no such method.</summary>
        internal static bool Call(Behaviour b, string name, object arg, bool withArg)
        {
            var m = (withArg || arg != null ? FindMethod(b.GetType(), name, 1) : null) ?? FindMethod(b.GetType(), name, 0);
            if (m == null) return false;
            try
            {
                var result = m.Invoke(b, m.GetParameters().Length == 1 ? new[] { arg } : null);
                // Any message whose method returns an IEnumerator is started as a coroutine,
                // including Update, LateUpdate and FixedUpdate, which Unity refuses to run as
                // coroutines.
                if (result is IEnumerator e && b is MonoBehaviour mb && mb.gameObject.activeInHierarchy) mb.StartCoroutine(e);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            catch (ArgumentException e) { Debug.LogException(e); }
            return true;
        }

        internal static void Added(Component c)
        {
            if (c is Behaviour b) behaviours.Add(b);
            if (deferred > 0) pending.Add(c);
            else if (c is Behaviour nb && c.gameObject.IsLive && c.gameObject.activeInHierarchy) Awaken(nb);
        }

        static void Awaken(Behaviour b)
        {
            b.awoken = true;
            Call(b, "Awake", null, false);
            if (b.enabled && !b.destroyed && b.gameObject.activeInHierarchy && !b.enableCalled)
            {
                b.enableCalled = true;
                Call(b, "OnEnable", null, false);
            }
        }

        /// <summary>Holds back Awake and OnEnable of new components until EndDeferred, as Unity does while it loads a scene or instantiates a prefab.</summary>
        internal static void BeginDeferred(bool fill) { deferred++; fillPending |= fill; }
        internal static void EndDeferred()
        {
            if (deferred > 1) { deferred--; return; }
            if (fillPending) { fillPending = false; for (int i = 0; i < pending.Count; i++) Serializer.Fill(pending[i]); }
            deferred = 0;
            var list = pending.ToList();
            pending.Clear();
            foreach (var c in list)
                if (c is Behaviour b && !b.awoken && !b.destroyed && b.gameObject.IsLive && b.gameObject.activeInHierarchy) Awaken(b);
        }
        internal static bool IsPending(Component c) => deferred > 0 && pending.Contains(c);

        internal static void ActiveChanged(GameObject go, bool nowActive)
        {
            foreach (var g in go.SelfAndDescendants(true).ToList())
                foreach (var b in g.components.OfType<Behaviour>().ToList())
                {
                    if (b.destroyed || IsPending(b)) continue;
                    if (nowActive && g.activeInHierarchy)
                    {
                        if (!b.awoken) Awaken(b);
                        else if (b.enabled && !b.enableCalled) { b.enableCalled = true; Call(b, "OnEnable", null, false); }
                    }
                    else if (!nowActive && b.enableCalled)
                    {
                        b.enableCalled = false;
                        Call(b, "OnDisable", null, false);
                        (b as MonoBehaviour)?.StopAllCoroutines();
                    }
                }
        }

        internal static void EnabledChanged(Behaviour b, bool value)
        {
            if (value == b.enableCalled) return;
            b.enableCalled = value;
            Call(b, value ? "OnEnable" : "OnDisable", null, false);
        }

        internal static void MarkForDestroy(Object o) => toDestroy.Add(o);
        internal static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject go)
            {
                var all = go.SelfAndDescendants(true).Reverse().ToList();
                foreach (var g in all) foreach (var c in g.components.ToList()) DestroyComponent(c, false); // siblings stay reachable in OnDestroy
                foreach (var g in all)
                {
                    foreach (var c in g.components) c.destroyed = true;
                    g.destroyed = true;
                    objects.Remove(g);
                }
                var p = go.transform.parent;
                if (p != null) p.children.Remove(go.transform);
            }
            else if (o is Transform t) DestroyNow(t.gameObject);
            else if (o is Component c) { DestroyComponent(c); c.gameObject.components.Remove(c); }
            else o.destroyed = true;
        }
        static void DestroyComponent(Component c, bool mark = true)
        {
            if (c.destroyed) return;
            if (c is Behaviour b)
            {
                if (b.enableCalled) { b.enableCalled = false; Call(b, "OnDisable", null, false); }
                if (behaviours.Remove(b) && b.awoken) Call(b, "OnDestroy", null, false);
            }
            if (c is MonoBehaviour mb) { mb.StopAllCoroutines(); invokes.RemoveAll(i => i.target == mb); }
            c.destroyed = mark;
        }

        internal static void AddInvoke(MonoBehaviour target, string method, float time, float rate) =>
            invokes.Add(new Invocation { target = target, method = method, due = Time.time + time, rate = rate });
        internal static void CancelInvoke(MonoBehaviour target, string method) => invokes.RemoveAll(i => i.target == target && (method == null || i.method == method));
        internal static bool IsInvoking(MonoBehaviour target, string method) => invokes.Any(i => i.target == target && (method == null || i.method == method));

        internal static IEnumerable<GameObject> Roots() =>
            SceneManager.LoadedData.SelectMany(s => objects.Where(g => g.sceneData == s && !g.destroyed && g.transform.parent == null));

        internal static IEnumerable<Object> FindObjects(Type type, bool includeInactive)
        {
            var gos = Roots().SelectMany(r => r.SelfAndDescendants(includeInactive));
            if (type == typeof(GameObject)) return gos;
            return gos.SelectMany(g => g.components.Where(c => !c.destroyed && type.IsInstanceOfType(c)));
        }
    }
}
