// Stand-in for DOTween (DG.Tweening): Tween, Tweener and Sequence, stepped by DOTween's player-loop hook.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    /// <summary>
    /// A timeline of duration seconds repeated loops times (-1: forever) after delay seconds. It starts on its first
    /// update; OnUpdate runs after each step, OnComplete at the end, then OnKill as it is removed (on completion,
    /// unless nested in a sequence, or by Kill).
    /// </summary>
    public abstract class Tween
    {
        public object id;
        public object target;

        internal float duration, delay, elapsedDelay, position;
        internal int loops = 1, completedLoops;
        internal LoopType loopType;
        internal Ease ease = DOTween.defaultEaseType;
        internal bool active = true, playing = true, started, complete;
        internal Sequence sequenceParent;
        internal float sequenceAt;
        internal TweenCallback onUpdate, onComplete, onKill;

        internal Tween() { DOTween.Add(this); }

        internal float FullDuration => loops < 0 ? float.PositiveInfinity : duration * loops;

        internal virtual void Startup() { }
        internal virtual void LoopRestart() { }
        /// <summary>Sets the target for time t (0..1) of the given loop.</summary>
        internal abstract void Apply(int loop, float t);

        internal void Advance(float dt)
        {
            if (!playing || !active || complete) return;
            if (elapsedDelay < delay)
            {
                elapsedDelay += dt;
                if (elapsedDelay + 1e-5f < delay) return;
                dt = Math.Max(0f, elapsedDelay - delay);
                elapsedDelay = delay;
            }
            Goto(position + dt);
        }

        /// <summary>Moves to a time on the timeline (delay excluded), firing the callbacks passed on the way.</summary>
        internal void Goto(float to)
        {
            if (!active || complete) return;
            if (!started) { started = true; Startup(); }
            position = to;
            if (duration <= 0f) { Apply(0, 1f); onUpdate?.Invoke(); Finish(); return; }
            float reached = (to + 1e-5f) / duration;
            int loop = reached >= int.MaxValue ? int.MaxValue : (int)reached;
            while (completedLoops < loop)
            {
                Apply(completedLoops, 1f);
                completedLoops++;
                if (loops >= 0 && completedLoops >= loops) { onUpdate?.Invoke(); Finish(); return; }
                LoopRestart();
            }
            Apply(completedLoops, Math.Min(1f, Math.Max(0f, (to - completedLoops * duration) / duration)));
            onUpdate?.Invoke();
        }

        void Finish()
        {
            complete = true;
            onComplete?.Invoke();
            if (sequenceParent == null) Kill(false);
        }

        internal void Kill(bool complete)
        {
            if (!active) return;
            if (complete && !this.complete && loops >= 0)
            {
                if (elapsedDelay < delay) elapsedDelay = delay;
                Goto(FullDuration);
                if (!active) return;
            }
            Drop();
            onKill?.Invoke();
        }

        /// <summary>Removes the tween with no callbacks.</summary>
        internal virtual void Drop()
        {
            active = false;
            DOTween.Remove(this);
        }

        internal void SetPlaying(bool play)
        {
            if (active) playing = play;
        }
    }

    /// <summary>A tween of one value from its start (read when it starts) to its end.</summary>
    public class Tweener : Tween
    {
        internal Action startup;
        internal Action<float> apply;
        internal Action from;

        internal Tweener() { }

        internal static Tweener Make<T>(DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, Func<T, T, float, T> lerp, object target)
        {
            Tweener t = new Tweener { duration = Math.Max(0f, duration), target = target };
            T start = default(T), end = endValue;
            bool haveStart = false;
            t.startup = () => { if (!haveStart) { start = getter(); haveStart = true; } };
            t.apply = p => setter(lerp(start, end, p));
            t.from = () => { end = getter(); start = endValue; haveStart = true; setter(start); };
            return t;
        }

        internal override void Startup() { startup(); }

        internal override void Apply(int loop, float t)
        {
            if (loopType == LoopType.Yoyo && loop % 2 == 1) t = 1f - t;
            float e = Easing.Evaluate(ease, t);
            apply(loopType == LoopType.Incremental ? loop + e : e);
        }
    }

    /// <summary>Plays its nested tweens and callbacks at their places on one timeline.</summary>
    public sealed class Sequence : Tween
    {
        readonly List<Tween> m_Children = new List<Tween>();

        internal Sequence() { ease = Ease.Linear; }

        internal void Add(Tween t, float at)
        {
            if (t == null || t.sequenceParent != null || !t.active) return;
            DOTween.Remove(t);
            t.sequenceParent = this;
            t.sequenceAt = Math.Max(0f, at);
            m_Children.Add(t);
            float end = t.sequenceAt + t.delay + (t.loops < 0 ? t.duration : t.FullDuration);
            if (end > duration) duration = end;
        }

        internal override void Apply(int loop, float t)
        {
            float pos = t * duration;
            foreach (Tween c in m_Children.ToArray())
            {
                float start = c.sequenceAt + c.delay;
                if (pos + 1e-5f < start || c.complete || !c.active) continue;
                c.Goto(Math.Max(0f, pos - start));
            }
        }

        internal override void LoopRestart()
        {
            foreach (Tween c in m_Children) { c.complete = false; c.completedLoops = 0; c.position = 0f; }
        }

        internal override void Drop()
        {
            base.Drop();
            foreach (Tween c in m_Children) c.active = false;
        }
    }

    /// <summary>A callback placed on a sequence's timeline.</summary>
    internal sealed class CallbackTween : Tween
    {
        internal CallbackTween(TweenCallback callback) { onComplete = callback; }
        internal override void Apply(int loop, float t) { }
    }
}
