// Stand-in for More Effective Coroutines (MovementEffects): runs IEnumerator<float> routines on the engine stand-in's player loop.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MovementEffects
{
    /// <summary>The part of the player loop a routine advances in.</summary>
    public enum Segment { Update, FixedUpdate, LateUpdate, SlowUpdate, RealtimeUpdate, EndOfFrame }

    /// <summary>Token of one running routine.</summary>
    public sealed class CoroutineHandle { }

    /// <summary>
    /// A routine yields a float: a time on its segment's clock to wait for (WaitForSeconds gives LocalTime + seconds;
    /// 0 or any past time means the next frame), or NaN after a WaitUntilDone call, which waits on that target.
    /// A new routine runs its first step at once.
    /// </summary>
    public static class Timing
    {
        const float SlowUpdateInterval = 1f / 7f;

        sealed class Routine
        {
            public IEnumerator<float> body;
            public Segment segment;
            public string tag;
            public CoroutineHandle handle;
            public float waitUntil;
            public Func<bool> waitFor;
            public bool paused, done;
        }

        static readonly List<Routine> s_Routines = new List<Routine>();
        static readonly Dictionary<CoroutineHandle, Routine> s_ByHandle = new Dictionary<CoroutineHandle, Routine>();
        static Routine s_Current;
        static Func<bool> s_PendingWait;
        static Segment s_Segment;
        static bool s_InSegment;
        static float s_LastSlow;
        static float s_SlowDelta;

        /// <summary>
        /// Routines here advance from the engine loop's events through a static class with no
        /// Timing object in the scene, unlike the library, whose Timing is a MonoBehaviour instance
        /// created on first use.
        /// </summary>
        static Timing()
        {
            // FixedUpdate routines step exactly once per frame, just before Update ones, and on
            // the Time.time clock, unlike the library, which steps them from Unity's FixedUpdate
            // on the fixed timestep, zero or more times a frame.
            EngineLoop.Updated += () => { Tick(Segment.FixedUpdate); Tick(Segment.Update); Tick(Segment.RealtimeUpdate); TickSlow(); };
            EngineLoop.LateUpdated += () => Tick(Segment.LateUpdate);
            EngineLoop.EndOfFrame += () => Tick(Segment.EndOfFrame);
            EngineLoop.Resetting += () =>
            {
                foreach (Routine r in s_Routines) r.done = true;
                s_Routines.Clear(); s_ByHandle.Clear();
                s_Current = null; s_PendingWait = null; s_LastSlow = 0f; s_SlowDelta = 0f;
            };
        }

        /// <summary>The clock of the segment running now (Update's when none is).</summary>
        public static float LocalTime => ClockOf(s_InSegment ? s_Segment : Segment.Update);

        public static float DeltaTime
        {
            get
            {
                Segment s = s_InSegment ? s_Segment : Segment.Update;
                if (s == Segment.SlowUpdate) return s_SlowDelta;
                return s == Segment.RealtimeUpdate ? Time.unscaledDeltaTime : Time.deltaTime;
            }
        }

        public static CoroutineHandle RunCoroutine(IEnumerator<float> coroutine) => RunCoroutine(coroutine, Segment.Update, null);
        public static CoroutineHandle RunCoroutine(IEnumerator<float> coroutine, string tag) => RunCoroutine(coroutine, Segment.Update, tag);
        public static CoroutineHandle RunCoroutine(IEnumerator<float> coroutine, Segment segment) => RunCoroutine(coroutine, segment, null);

        public static CoroutineHandle RunCoroutine(IEnumerator<float> coroutine, Segment segment, string tag)
        {
            if (coroutine == null) return null;
            Routine r = new Routine { body = coroutine, segment = segment, tag = tag, handle = new CoroutineHandle() };
            s_Routines.Add(r);
            s_ByHandle[r.handle] = r;
            Step(r, ClockOf(segment));
            return r.handle;
        }

        /// <summary>Calls action once delay seconds have passed on the Update clock.</summary>
        public static CoroutineHandle CallDelayed(float delay, Action action) => RunCoroutine(Delayed(delay, action));

        static IEnumerator<float> Delayed(float delay, Action action)
        {
            yield return WaitForSeconds(delay);
            action?.Invoke();
        }

        public static float WaitForSeconds(float waitTime) => LocalTime + waitTime;

        /// <summary>Yield the result to wait until the other routine has ended (0, no wait, when it isn't running).</summary>
        public static float WaitUntilDone(CoroutineHandle otherCoroutine)
        {
            if (!IsRunning(otherCoroutine)) return 0f;
            return Wait(() => !IsRunning(otherCoroutine));
        }

        public static float WaitUntilDone(CustomYieldInstruction operation) => operation == null ? 0f : Wait(() => !operation.keepWaiting);

        public static float WaitUntilDone(WWW wwwObject) => wwwObject == null ? 0f : Wait(() => wwwObject.isDone);

        static float Wait(Func<bool> done)
        {
            s_PendingWait = done;
            return float.NaN;
        }

        public static bool IsRunning(CoroutineHandle handle) => handle != null && s_ByHandle.ContainsKey(handle);

        public static int KillCoroutines(CoroutineHandle handle)
        {
            if (handle == null || !s_ByHandle.TryGetValue(handle, out Routine r)) return 0;
            End(r);
            return 1;
        }

        public static int KillCoroutines(string tag) => ForEach(r => r.tag == tag, End);

        public static int KillAllCoroutines() => ForEach(r => true, End);

        public static int PauseCoroutines(CoroutineHandle handle) => ForEach(r => !r.paused && r.handle == handle, r => r.paused = true);

        public static int ResumeCoroutines(CoroutineHandle handle) => ForEach(r => r.paused && r.handle == handle, r => r.paused = false);

        static int ForEach(Predicate<Routine> match, Action<Routine> act)
        {
            int n = 0;
            foreach (Routine r in s_Routines.ToArray())
                if (!r.done && match(r)) { act(r); n++; }
            return n;
        }

        static void End(Routine r)
        {
            r.done = true;
            s_Routines.Remove(r);
            s_ByHandle.Remove(r.handle);
        }

        static float ClockOf(Segment s)
        {
            if (s == Segment.RealtimeUpdate) return Time.realtimeSinceStartup;
            if (s == Segment.SlowUpdate) return s_LastSlow;
            return Time.time;
        }

        static void TickSlow()
        {
            float now = Time.realtimeSinceStartup;
            if (now + 1e-5f < s_LastSlow + SlowUpdateInterval) return;
            s_SlowDelta = now - s_LastSlow;
            s_LastSlow = now;
            Tick(Segment.SlowUpdate);
        }

        static void Tick(Segment segment)
        {
            float now = ClockOf(segment);
            foreach (Routine r in s_Routines.ToArray())
            {
                if (r.done || r.paused || r.segment != segment) continue;
                if (r.waitFor != null)
                {
                    if (!r.waitFor()) continue;
                    r.waitFor = null;
                }
                else if (now + 1e-5f < r.waitUntil) continue;
                Step(r, now);
            }
        }

        static void Step(Routine r, float now)
        {
            Routine outer = s_Current;
            Segment outerSegment = s_Segment;
            bool outerIn = s_InSegment;
            s_Current = r; s_Segment = r.segment; s_InSegment = true; s_PendingWait = null;
            try
            {
                bool more;
                try { more = r.body.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); more = false; }
                if (r.done) return;
                if (!more) { End(r); return; }
                float v = r.body.Current;
                if (float.IsNaN(v)) { r.waitFor = s_PendingWait; r.waitUntil = now; }
                else r.waitUntil = v;
            }
            finally
            {
                s_PendingWait = null;
                s_Current = outer; s_Segment = outerSegment; s_InSegment = outerIn;
            }
        }
    }
}
