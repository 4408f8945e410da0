// Stand-in for Unity's player loop (engine core), with Time, Input, Touch, KeyCode, Screen and SleepTimeout.
//
// EngineHost is the host's handle on the engine; the start and the tests drive it:
//   EngineHost.Reset()                     destroy every object; clear time, input, routines, Invokes, scene table,
//                                          Resources cache; reload PlayerPrefs from its file; Random gives one fixed
//                                          sequence from then on (tests repeat).
//   EngineHost.RegisterScene(name, build)  a scene is an Action that creates its root objects.
//   EngineHost.LoadLevel(name)             = Application.LoadLevel: destroys the roots not kept by DontDestroyOnLoad,
//                                          then runs the scene's build (at once outside a frame, at frame end inside one).
//   EngineHost.Step()                      one frame of FrameTime (1/30 s) unscaled; in order:
//        Start of behaviours not started yet (IEnumerator Start runs as a coroutine), FixedUpdate (once,
//        Time.deltaTime = fixedDeltaTime, skipped while timeScale is 0; then OnTriggerEnter), Update (Start first
//        for late arrivals), coroutines, Invokes (scaled time), Component.EngineFrame() of every live component, LateUpdate,
//        deferred Destroy, pending level load, input reset.
//   EngineHost.Run(seconds)                Step() for that many seconds of frame time.
//   Input feed: MouseMove(x, y), MousePress(button), MouseRelease(button), KeyDown(key) (down for the next frame),
//        Drag(dx, dy, frames) (press, move in steps, release; runs frames + 2 Steps).
// Lifecycle messages are found by name on the most-derived class, private ones too. An exception thrown by a
// message is logged and kept in EngineHost.Errors, and the loop goes on (as in Unity).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public static partial class EngineHost
    {
        public const float FrameTime = 1f / 30f;
        const double FrameSeconds = 1.0 / 30;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> routines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        static string pendingLevel;
        static AsyncOperation pendingOp;
        static bool inFrame;

        /// <summary>Exceptions thrown by game code called from the loop or by messages.</summary>
        public static readonly List<Exception> Errors = new List<Exception>();
        /// <summary>Where Debug writes (null: nowhere).</summary>
        public static TextWriter Log = Console.Error;
        public static bool QuitRequested { get; internal set; }
        /// <summary>Debug.isDebugBuild: true (a development build, the game then leaves the Android activity alone);
        /// a host running the game as a release player sets it false.</summary>
        public static bool DebugBuild = true;

        internal sealed class Invocation { public MonoBehaviour target; public string method; public float due, repeat; }

        public static void Reset()
        {
            foreach (var g in objects.ToArray()) if (g.transform.parentT == null) g.DestroyNow();
            objects.Clear(); routines.Clear(); invokes.Clear(); destroyQueue.Clear(); scenes.Clear(); Errors.Clear();
            pendingLevel = null; pendingOp = null; inFrame = false; QuitRequested = false;
            Time.Reset(); Input.Reset(); Resources.ClearCache(); PlayerPrefs.Reload(); Random.Fix(1);
            Application.loadedLevelName = "";
            Application.isLoadingLevel = false;
            var a = AndroidJavaObject.Activity;
            lock (a.Calls) { a.Calls.Clear(); a.Purchases.Clear(); a.Notifications.Clear(); }
        }

        public static void RegisterScene(string name, Action build) => scenes[name] = build;
        public static void LoadLevel(string name) => Application.LoadLevel(name);

        internal static void RequestLevel(string name, AsyncOperation op)
        {
            if (!scenes.ContainsKey(name)) { Debug.LogError("Level '" + name + "' couldn't be loaded because it is not in the scene table"); return; }
            if (!inFrame && op == null && !Application.isLoadingLevel) { DoLoad(name); return; }
            pendingLevel = name;
            pendingOp = op;
        }
        static void DoLoad(string name)
        {
            Application.isLoadingLevel = true;
            foreach (var g in objects.ToArray())
                if (!g.destroyed && g.transform.parentT == null && !g.keepOnLoad) g.DestroyNow();
            Application.loadedLevelName = name;
            try { scenes[name](); } catch (Exception e) { Report(e); }
            Application.isLoadingLevel = false;
        }

        public static void Run(float seconds)
        {
            for (int n = Math.Max(1, (int)Math.Round(seconds / FrameTime)); n > 0; n--) Step();
        }


        public static void Step() => Step(null);

        /// <summary>One frame in which input is delivered: the action runs at the start of the Update phase.</summary>
        public static void Step(Action input)
        {
            inFrame = true;
            Time.Advance(FrameSeconds);
            Input.BeginFrame();
            var list = LiveBehaviours();
            foreach (var b in list) if (!b.started && Live(b)) DoStart(b);
            if (Time.timeScale > 0)
            {
                Time.inFixed = true;
                Time.fixedClock += Time.fixedDeltaTime;
                foreach (var b in list) if (b.started && Live(b)) Send(b, "FixedUpdate", null, out _);
                Time.inFixed = false;
                Physics.SendTriggerEnter();
            }
            if (input != null) try { input(); } catch (Exception e) { Report(e); }
            foreach (var b in list)
            {
                if (!Live(b)) continue;
                if (!b.started) DoStart(b);
                if (Live(b)) Send(b, "Update", null, out _);
            }
            foreach (var c in routines.ToArray()) c.Advance();
            routines.RemoveAll(c => c.done);
            foreach (var i in invokes.ToArray())
            {
                if (i.target.destroyed) { invokes.Remove(i); continue; }
                if (Time.time < i.due || !invokes.Contains(i)) continue;
                if (i.repeat > 0) i.due += i.repeat; else invokes.Remove(i);
                Send(i.target, i.method, null, out _);
            }
            foreach (var g in objects.ToArray())
            {
                if (g.destroyed || !g.activeInHierarchy) continue;
                foreach (var c in g.components.ToArray())
                    if (!c.destroyed && (!(c is Behaviour bh) || bh.enabled))
                        try { c.EngineFrame(); } catch (Exception e) { Report(e); }
            }
            foreach (var b in list) if (b.started && Live(b)) Send(b, "LateUpdate", null, out _);
            foreach (var d in destroyQueue.ToArray())
                if (d.Value <= Time.time) { destroyQueue.Remove(d); if (!d.Key.destroyed) d.Key.DestroyNow(); }
            if (pendingLevel != null)
            {
                string name = pendingLevel;
                var op = pendingOp;
                pendingLevel = null; pendingOp = null;
                DoLoad(name);
                if (op != null) { op.progress = 1; op.isDone = true; }
            }
            Input.EndFrame();
            inFrame = false;
        }

        static List<MonoBehaviour> LiveBehaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (var g in objects.ToArray())
                if (!g.destroyed && g.activeInHierarchy)
                    foreach (var c in g.components) if (c is MonoBehaviour mb && Live(mb)) list.Add(mb);
            return list;
        }
        static bool Live(MonoBehaviour b) => !b.destroyed && b.enabled && b.go.activeInHierarchy;
        static void DoStart(MonoBehaviour b)
        {
            b.started = true;
            if (Send(b, "Start", null, out object r) && r is IEnumerator e) b.StartRoutine(e, "Start");
        }

        internal static void DestroyLater(Object o, float delay)
            => destroyQueue.Add(new KeyValuePair<Object, float>(o, delay > 0 ? Time.time + delay : float.MinValue));

        /// <summary>Calls the most-derived method of that name (any access) taking no parameter or one (given arg).
        /// Returns false when there is none. Exceptions are reported, not thrown.</summary>
        internal static bool Send(MonoBehaviour target, string name, object arg, out object result)
        {
            result = null;
            var t = target.GetType();
            var m = arg == null ? FindMethod(t, name, 0) ?? FindMethod(t, name, 1) : FindMethod(t, name, 1) ?? FindMethod(t, name, 0);
            if (m == null) return false;
            try { result = m.Invoke(target, m.GetParameters().Length == 1 ? new[] { arg } : null); }
            catch (TargetInvocationException e) { Report(e.InnerException); }
            catch (ArgumentException e) { Report(e); }
            return true;
        }
        static MethodInfo FindMethod(Type type, string name, int parameters)
        {
            lock (methods)
            {
                if (methods.TryGetValue((type, name, parameters), out var found)) return found;
                MethodInfo m = null;
                for (var t = type; t != null && m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    foreach (var mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (mi.Name == name && mi.GetParameters().Length == parameters && !mi.ContainsGenericParameters) { m = mi; break; }
                return methods[(type, name, parameters)] = m;
            }
        }
        internal static void Report(Exception e)
        {
            lock (Errors) Errors.Add(e);
            Debug.LogException(e);
        }

        // Input feed
        public static void MouseMove(float x, float y) => Input.mouse = new Vector3(x, y, 0);
        public static void MousePress(int button = 0) => Input.pendingPress[button] = true;
        public static void MouseRelease(int button = 0) => Input.pendingRelease[button] = true;
        public static void KeyDown(KeyCode key) => Input.pendingKeys.Add(key);
        public static void Drag(float dx, float dy, int frames = 5)
        {
            MousePress(0);
            Step();
            for (int i = 0; i < frames; i++) { MouseMove(Input.mouse.x + dx / frames, Input.mouse.y + dy / frames); Step(); }
            MouseRelease(0);
            Step();
        }
    }

    public static partial class Time
    {
        internal static double scaled, unscaled, fixedClock;
        internal static float unscaledDelta;
        internal static bool inFixed;
        internal static int frames;
        static float scale = 1f;

        internal static void Reset() { scaled = unscaled = fixedClock = 0; unscaledDelta = 0; frames = 0; scale = 1; fixedDeltaTime = 0.02f; inFixed = false; }
        internal static void Advance(double dt) { frames++; unscaledDelta = (float)dt; unscaled += dt; scaled += dt * scale; }

        /// <summary>Scaled frame time (0 while timeScale is 0); fixedDeltaTime inside FixedUpdate.</summary>
        public static float deltaTime => inFixed ? fixedDeltaTime : unscaledDelta * scale;
        public static float unscaledDeltaTime => unscaledDelta;
        public static float time => (float)(inFixed ? fixedClock : scaled);
        public static float realtimeSinceStartup => (float)unscaled;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int frameCount => frames;
        public static float timeScale { get => scale; set => scale = Math.Max(0f, value); }
    }

    public static partial class Input
    {
        internal static Vector3 mouse;
        internal static readonly bool[] held = new bool[3], down = new bool[3], up = new bool[3], pendingPress = new bool[3], pendingRelease = new bool[3];
        internal static readonly HashSet<KeyCode> pendingKeys = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>();

        internal static void Reset()
        {
            mouse = Vector3.zero;
            for (int i = 0; i < 3; i++) held[i] = down[i] = up[i] = pendingPress[i] = pendingRelease[i] = false;
            pendingKeys.Clear(); keysDown.Clear();
        }
        internal static void BeginFrame()
        {
            for (int i = 0; i < 3; i++)
            {
                down[i] = pendingPress[i]; up[i] = pendingRelease[i];
                if (down[i]) held[i] = true;
                if (up[i]) held[i] = false;
                pendingPress[i] = pendingRelease[i] = false;
            }
            keysDown.Clear(); keysDown.UnionWith(pendingKeys); pendingKeys.Clear();
        }
        internal static void EndFrame() { for (int i = 0; i < 3; i++) down[i] = up[i] = false; }

        public static Vector3 mousePosition => mouse;
        public static bool GetMouseButton(int button) => held[button];
        public static bool GetMouseButtonDown(int button) => down[button];
        public static bool GetMouseButtonUp(int button) => up[button];
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
        public static int touchCount => 0;
        public static Touch[] touches => new Touch[0];
        public static Touch GetTouch(int index) => throw new ArgumentOutOfRangeException(nameof(index), "no touches on this host");
    }

    public partial struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public TouchPhase phase { get; set; }
    }
    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, Menu = 319,
        Mouse0 = 323, Mouse1 = 324, Mouse2 = 325
    }

    /// <summary>The screen is 800x480; dpi 0 means "not reported" (the game then assumes 200).</summary>
    public static partial class Screen
    {
        public static int width => 800;
        public static int height => 480;
        public static float dpi => 0f;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }
    public static partial class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }
}
