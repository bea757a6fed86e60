// Stand-in for the Unity engine: Coroutine and the yield instructions (WaitForSeconds, WaitForEndOfFrame, WaitUntil/While, CustomYieldInstruction, AsyncOperation).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class YieldInstruction { }

    public sealed partial class Coroutine : YieldInstruction
    {
        internal enum WaitKind { NextFrame, Seconds, EndOfFrame, Coroutine, Async }

        internal readonly MonoBehaviour m_Owner;
        internal readonly IEnumerator m_Routine;
        internal readonly string m_MethodName;
        readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        readonly List<Coroutine> m_Waiters = new List<Coroutine>();
        internal bool m_Done;
        internal int m_LastStepFrame = -1;
        internal WaitKind m_Wait;
        internal double m_ResumeAt;
        internal AsyncOperation m_Async;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            m_Owner = owner; m_Routine = routine; m_MethodName = methodName;
            m_Stack.Push(routine);
        }

        /// <summary>Whether a waiting coroutine may go on in the update part of the frame.</summary>
        internal bool ReadyInUpdate()
        {
            if (m_Done || m_LastStepFrame == Time.frameCount) return false;
            switch (m_Wait)
            {
                case WaitKind.NextFrame: return true;
                case WaitKind.Seconds: return Time.s_Time + 1e-6 >= m_ResumeAt;
                case WaitKind.Async: return m_Async.isDone;
                default: return false;
            }
        }

        /// <summary>Runs the routine (and the routines it yields) on to its next wait.</summary>
        internal void Step()
        {
            m_LastStepFrame = Time.frameCount;
            while (!m_Done)
            {
                if (m_Stack.Count == 0) { Finish(); return; }
                IEnumerator top = m_Stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e, m_Owner); Finish(); return; }
                if (m_Done) return;
                if (!moved) { m_Stack.Pop(); continue; }
                object current = top.Current;
                if (current is IEnumerator nested) { m_Stack.Push(nested); continue; }
                SetWait(current);
                return;
            }
        }

        void SetWait(object y)
        {
            m_Wait = WaitKind.NextFrame;
            // A yielded WaitForFixedUpdate has no case below, so in this stub it resumes like a
            // plain next-frame wait, unlike Unity, which resumes the coroutine after the next
            // FixedUpdate.
            switch (y)
            {
                case WaitForSeconds s: m_Wait = WaitKind.Seconds; m_ResumeAt = Time.s_Time + s.m_Seconds; break;
                case WaitForEndOfFrame _: m_Wait = WaitKind.EndOfFrame; break;
                case Coroutine c:
                    if (!c.m_Done) { m_Wait = WaitKind.Coroutine; c.m_Waiters.Add(this); }
                    break;
                case AsyncOperation op: m_Wait = WaitKind.Async; m_Async = op; break;
            }
        }

        internal void Stop()
        {
            if (m_Done) return;
            m_Done = true;
            m_Owner?.m_Coroutines.Remove(this);
            m_Waiters.Clear();
        }

        void Finish()
        {
            if (m_Done) return;
            m_Done = true;
            m_Owner?.m_Coroutines.Remove(this);
            Coroutine[] waiters = m_Waiters.ToArray();
            m_Waiters.Clear();
            foreach (Coroutine w in waiters) if (!w.m_Done) w.Step();
        }
    }

    public sealed partial class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed partial class WaitForEndOfFrame : YieldInstruction { }
    public sealed partial class WaitForFixedUpdate : YieldInstruction { }

    public abstract partial class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    public sealed partial class WaitForSecondsRealtime : CustomYieldInstruction
    {
        float m_WaitUntil = -1f;
        public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time) { waitTime = time; }
        public override bool keepWaiting
        {
            get
            {
                if (m_WaitUntil < 0f) m_WaitUntil = Time.realtimeSinceStartup + waitTime;
                bool wait = Time.realtimeSinceStartup < m_WaitUntil - 1e-5f;
                if (!wait) m_WaitUntil = -1f;
                return wait;
            }
        }
        public override void Reset() { m_WaitUntil = -1f; }
    }

    public sealed partial class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;
        public WaitUntil(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting => !m_Predicate();
    }

    public sealed partial class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;
        public WaitWhile(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting => m_Predicate();
    }

    /// <summary>An operation finishing on the player loop. Stand-ins finish one with the internal <c>SetDone()</c> (on the loop's thread).</summary>
    public partial class AsyncOperation : YieldInstruction
    {
        Action<AsyncOperation> m_Completed;
        volatile bool m_IsDone;
        internal float m_Progress;

        public bool isDone => m_IsDone;
        public float progress => m_IsDone ? 1f : m_Progress;
        public int priority { get; set; }
        public bool allowSceneActivation { get; set; } = true;

        public event Action<AsyncOperation> completed
        {
            add { if (m_IsDone) value?.Invoke(this); else m_Completed += value; }
            remove { m_Completed -= value; }
        }

        internal void SetDone()
        {
            if (m_IsDone) return;
            m_Progress = 1f;
            m_IsDone = true;
            Action<AsyncOperation> c = m_Completed;
            m_Completed = null;
            try { c?.Invoke(this); }
            catch (Exception e) { Debug.LogException(e); }
        }
    }

    public partial class ResourceRequest : AsyncOperation
    {
        internal Object m_Asset;
        public Object asset => m_Asset;
    }
}
