// Stand-in for the Unity engine: the player loop (stand-in-only API). Tests and the host drive frames through it.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace UnityEngine
{
    public static partial class EngineLoop
    {
        static readonly ConcurrentQueue<Action> s_Posted = new ConcurrentQueue<Action>();
        static readonly List<Behaviour> s_Behaviours = new List<Behaviour>();
        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
        static readonly List<(Object obj, double at)> s_Destroys = new List<(Object, double)>();
        static readonly Dictionary<Type, int> s_Order = new Dictionary<Type, int>();

        class InvokeEntry { public MonoBehaviour owner; public string method; public double at; public float repeat; }

        /// <summary>Raised after the coroutines of each frame (for other stand-ins: tweens, timing, HTTP).</summary>
        public static event Action Updated;
        public static event Action LateUpdated;
        public static event Action EndOfFrame;
        /// <summary>Raised by Reset after the engine's own state is cleared, so other stand-ins clear theirs.</summary>
        public static event Action Resetting;

        /// <summary>Thread-safe: the action runs on the loop's thread at the start of the next frame.</summary>
        public static void Post(Action a) { if (a != null) s_Posted.Enqueue(a); }

        public static void RunFrames(int n) { for (int i = 0; i < n; i++) RunFrame(); }

        public static bool RunUntil(Func<bool> done, int maxFrames)
        {
            // The budget is frames, but never less than 4 ms of real time a frame, so that work on other threads (HTTP)
            // has the same chance on a loaded machine.
            var clock = System.Diagnostics.Stopwatch.StartNew();
            for (int i = 0; i < maxFrames || clock.ElapsedMilliseconds < maxFrames * 4L; i++)
            {
                if (done()) return true;
                RunFrame();
                Thread.Sleep(1);
            }
            return done();
        }

        public static void RunFrame()
        {
            // A destroy asked for between frames (a tap: the input module's, in the engine, during the last frame's update) has
            // taken effect before what that tap made starts, as the engine destroys after its updates and starts in the next frame.
            RunDestroys();
            Time.Advance();
            // What the last frame made starts before this frame's callbacks (answers, finished loads), as the engine's start step comes before its updates.
            foreach (Behaviour b in Snapshot())
                if (!b.m_Started && b.isActiveAndEnabled) { b.m_Started = true; Messages.Call(b, "Start"); }
            int n = s_Posted.Count;
            for (int i = 0; i < n && s_Posted.TryDequeue(out Action a); i++) Safe(a);
            SceneManagement.SceneManager.ProcessPending();

            foreach (Behaviour b in Snapshot())
                if (!b.m_Started && b.isActiveAndEnabled) { b.m_Started = true; Messages.Call(b, "Start"); }
            while (Time.s_FixedTime + Time.fixedDeltaTime <= Time.s_Time + 1e-6 && Time.fixedDeltaTime > 0f)
            {
                Time.s_FixedTime += Time.fixedDeltaTime;
                foreach (Behaviour b in Snapshot())
                    if (b.m_Started && b.isActiveAndEnabled) Messages.Call(b, "FixedUpdate");
            }
            foreach (Behaviour b in Snapshot())
                if (b.m_Started && b.isActiveAndEnabled) Messages.Call(b, "Update");
            RunInvokes();
            foreach (Coroutine c in s_Coroutines.ToArray())
                if (c.ReadyInUpdate()) c.Step();
            Safe(Updated);
            foreach (Behaviour b in Snapshot())
                if (b.m_Started && b.isActiveAndEnabled) Messages.Call(b, "LateUpdate");
            Safe(LateUpdated);
            // Destroys take effect before the frame is drawn; WaitForEndOfFrame resumes after it.
            RunDestroys();
            foreach (Coroutine c in s_Coroutines.ToArray())
                if (!c.m_Done && c.m_Wait == Coroutine.WaitKind.EndOfFrame) c.Step();
            Safe(EndOfFrame);
            s_Coroutines.RemoveAll(c => c.m_Done);
        }

        /// <summary>For tests: destroys every object (DontDestroyOnLoad ones too), clears the scenes, posted actions, time, then raises Resetting.</summary>
        public static void Reset()
        {
            foreach (GameObject go in Registry.AllGameObjects())
                if (Object.IsAlive(go) && go.transform.parent == null) go.DestroyNow();
            foreach (GameObject go in Registry.AllGameObjects()) go.DestroyNow();
            lock (Registry.Lock) { Registry.GameObjects.Clear(); Registry.Others.Clear(); }
            s_Behaviours.Clear(); s_Coroutines.Clear(); s_Invokes.Clear(); s_Destroys.Clear();
            while (s_Posted.TryDequeue(out _)) { }
            Time.ResetTime();
            SceneManagement.SceneManager.ResetScenes();
            Application.ResetState();
            PlayerPrefs.ResetState();
            Safe(Resetting);
        }

        static void Safe(Action a)
        {
            if (a == null) return;
            foreach (Action d in a.GetInvocationList())
            {
                try { ((Action)d)(); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        static IEnumerable<Behaviour> Snapshot()
        {
            Behaviour[] list = s_Behaviours.ToArray();
            return list.Any(b => OrderOf(b.GetType()) != 0) ? list.OrderBy(b => OrderOf(b.GetType())) : (IEnumerable<Behaviour>)list;
        }

        static int OrderOf(Type t)
        {
            if (!s_Order.TryGetValue(t, out int o))
            {
                DefaultExecutionOrder a = (DefaultExecutionOrder)Attribute.GetCustomAttribute(t, typeof(DefaultExecutionOrder), true);
                s_Order[t] = o = a?.order ?? 0;
            }
            return o;
        }

        /// <summary>Stand-in only: the app goes to the background (true) or comes back (false): OnApplicationFocus and OnApplicationPause to every script.</summary>
        public static void SetPaused(bool paused)
        {
            Application.isFocused = !paused;
            if (paused) { SendToAll("OnApplicationFocus", false); SendToAll("OnApplicationPause", true); }
            else { SendToAll("OnApplicationPause", false); SendToAll("OnApplicationFocus", true); }
        }

        /// <summary>Sends a message (with one argument, or none when arg is null) to every awake script of an active GameObject.</summary>
        internal static void SendToAll(string message, object arg)
        {
            foreach (Behaviour b in s_Behaviours.ToArray())
            {
                if (!Object.IsAlive(b) || !b.gameObject.activeInHierarchy) continue;
                if (arg == null) Messages.Call(b, message); else Messages.Call(b, message, arg);
            }
        }

        internal static void RegisterBehaviour(Behaviour b) { s_Behaviours.Add(b); }
        internal static void UnregisterBehaviour(Behaviour b) { s_Behaviours.Remove(b); }
        internal static void AddCoroutine(Coroutine c) { s_Coroutines.Add(c); }

        internal static void ScheduleDestroy(Object obj, float t)
        {
            obj.m_DestroyPending = true;
            s_Destroys.Add((obj, Time.s_Time + Math.Max(0f, t)));
        }

        static void RunDestroys()
        {
            for (int guard = 0; guard < 100; guard++)
            {
                var due = s_Destroys.Where(d => d.at <= Time.s_Time + 1e-6).ToList();
                if (due.Count == 0) return;
                s_Destroys.RemoveAll(d => d.at <= Time.s_Time + 1e-6);
                foreach (var d in due) if (Object.IsAlive(d.obj)) d.obj.DestroyNow();
            }
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
        {
            s_Invokes.Add(new InvokeEntry { owner = owner, method = method, at = Time.s_Time + time, repeat = repeat });
        }
        internal static void CancelInvokes(MonoBehaviour owner, string method) => s_Invokes.RemoveAll(e => e.owner == (object)owner && (method == null || e.method == method));
        internal static bool IsInvoking(MonoBehaviour owner, string method) => s_Invokes.Any(e => e.owner == (object)owner && (method == null || e.method == method));

        static void RunInvokes()
        {
            foreach (InvokeEntry e in s_Invokes.ToArray())
            {
                if (!Object.IsAlive(e.owner)) { s_Invokes.Remove(e); continue; }
                if (e.at > Time.s_Time + 1e-6 || !s_Invokes.Contains(e)) continue;
                if (e.repeat > 0f) e.at += e.repeat; else s_Invokes.Remove(e);
                Messages.Call(e.owner, e.method);
            }
        }
    }

    public static partial class Time
    {
        public const float Step = 1f / 30f;
        internal static double s_Time, s_Unscaled, s_LevelLoad, s_FixedTime;
        static int s_Frame;
        static float s_TimeScale = 1f;

        public static float deltaTime => Step * s_TimeScale;
        public static float smoothDeltaTime => deltaTime;
        public static float unscaledDeltaTime => Step;
        public static float time => (float)s_Time;
        public static float unscaledTime => (float)s_Unscaled;
        public static float realtimeSinceStartup => (float)s_Unscaled;
        public static double realtimeSinceStartupAsDouble => s_Unscaled;
        public static float timeSinceLevelLoad => (float)(s_Time - s_LevelLoad);
        public static float fixedTime => (float)s_FixedTime;
        public static float fixedUnscaledTime => (float)s_Unscaled;
        public static int frameCount => s_Frame;
        public static float timeScale { get => s_TimeScale; set => s_TimeScale = Math.Max(0f, value); }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float fixedUnscaledDeltaTime => fixedDeltaTime;
        public static float maximumDeltaTime { get; set; } = 0.3333333f;

        internal static void Advance() { s_Frame++; s_Time += Step * s_TimeScale; s_Unscaled += Step; }
        internal static void LevelLoaded() { s_LevelLoad = s_Time; }
        internal static void ResetTime() { s_Frame = 0; s_Time = s_Unscaled = s_LevelLoad = s_FixedTime = 0; s_TimeScale = 1f; fixedDeltaTime = 0.02f; }
    }
}
