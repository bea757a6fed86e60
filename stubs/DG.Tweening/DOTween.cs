// Stand-in for DOTween (DG.Tweening): the static entry points, enums and delegates; tweens run on the engine stand-in's player loop.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    public enum Ease
    {
        Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic,
        InQuart, OutQuart, InOutQuart, InQuint, OutQuint, InOutQuint, InExpo, OutExpo, InOutExpo, InCirc, OutCirc, InOutCirc,
        InElastic, OutElastic, InOutElastic, InBack, OutBack, InOutBack, InBounce, OutBounce, InOutBounce,
        Flash, InFlash, OutFlash, InOutFlash
    }

    public enum LoopType { Restart, Yoyo, Incremental }
    public enum RotateMode { Fast, FastBeyond360, WorldAxisAdd, LocalAxisAdd }
    public enum LogBehaviour { Default, Verbose, ErrorsOnly }

    /// <summary>
    /// Holds the running tweens. Each frame (EngineLoop.Updated) every playing tween outside a sequence advances by
    /// Time.deltaTime; EngineLoop.Resetting drops them all without callbacks.
    /// </summary>
    public static class DOTween
    {
        public static Ease defaultEaseType = Ease.OutQuad;

        static readonly List<Tween> s_Tweens = new List<Tween>();

        static DOTween()
        {
            EngineLoop.Updated += Update;
            EngineLoop.Resetting += () => Clear();
        }

        public static void Init(bool? recycleAllByDefault = null, bool? useSafeMode = null, LogBehaviour? logBehaviour = null) { }

        internal static void Add(Tween t) { s_Tweens.Add(t); }
        internal static void Remove(Tween t) { s_Tweens.Remove(t); }

        static void Update()
        {
            float dt = Time.deltaTime;
            foreach (Tween t in s_Tweens.ToArray())
            {
                if (!t.active) continue;
                // As in safe mode: a tween whose target was destroyed is dropped quietly.
                if (t.target is UnityEngine.Object o && o == null) { t.Drop(); continue; }
                try { t.Advance(dt); }
                catch (System.Exception e) { Debug.LogException(e); t.Drop(); }
            }
        }

        public static Sequence Sequence() => new Sequence();

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
            => Tweener.Make(getter, setter, endValue, duration, (a, b, p) => a + (b - a) * p, null);
        public static Tweener To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration)
            => Tweener.Make(getter, setter, endValue, duration, (a, b, p) => a + (b - a) * p, null);
        public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
            => Tweener.Make(getter, setter, endValue, duration, ShortcutExtensions.LerpColor, null);

        /// <summary>A virtual tween: calls setter with values from startValue to endValue.</summary>
        public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration)
            => Tweener.Make(() => startValue, setter, endValue, duration, (a, b, p) => a + (b - a) * p, null);

        /// <summary>Tweens only the alpha of a color.</summary>
        public static Tweener ToAlpha(DOGetter<Color> getter, DOSetter<Color> setter, float endValue, float duration)
            => Tweener.Make(getter, setter, new Color(0f, 0f, 0f, endValue), duration, (a, b, p) => { Color c = getter(); c.a = a.a + (b.a - a.a) * p; return c; }, null);

        /// <summary>
        /// Shakes a Vector3 around its start value: the offset flips direction vibrato times a second, turned by up to
        /// randomness degrees each time, shrinking to nothing when fadeOut; the value ends on its start.
        /// </summary>
        public static Tweener Shake(DOGetter<Vector3> getter, DOSetter<Vector3> setter, float duration, float strength = 3f,
            int vibrato = 10, float randomness = 90f, bool ignoreZAxis = true, bool fadeOut = true)
        {
            System.Random rnd = new System.Random();
            int steps = Mathf.Max(1, Mathf.RoundToInt(vibrato * duration));
            Vector3[] offsets = new Vector3[steps];
            float angle = (float)rnd.NextDouble() * 360f;
            for (int i = 0; i < steps; i++)
            {
                angle += 180f + ((float)rnd.NextDouble() * 2f - 1f) * randomness;
                float rad = angle * Mathf.Deg2Rad;
                Vector3 dir = new Vector3(Mathf.Cos(rad), Mathf.Sin(rad), 0f);
                if (randomness == 0f) dir = new Vector3(i % 2 == 0 ? 1f : -1f, 0f, 0f);
                if (!ignoreZAxis) dir.z = ((float)rnd.NextDouble() * 2f - 1f) * Mathf.Abs(dir.y);
                offsets[i] = dir * strength;
            }
            Tweener t = Tweener.Make(getter, setter, Vector3.zero, duration, (a, b, p) =>
            {
                if (p >= 1f || p <= 0f) return a;
                float pos = p * steps;
                int i = Mathf.Min(steps - 1, (int)pos);
                float within = Mathf.Sin((pos - i) * Mathf.PI);
                return a + offsets[i] * (within * (fadeOut ? 1f - p : 1f));
            }, null);
            t.ease = Ease.Linear;
            return t;
        }

        /// <summary>Kills the tweens whose id or target is targetOrId; returns how many.</summary>
        public static int Kill(object targetOrId, bool complete = false)
        {
            if (targetOrId == null) return 0;
            int n = 0;
            foreach (Tween t in s_Tweens.ToArray())
                if (t.active && (Equals(t.id, targetOrId) || Equals(t.target, targetOrId))) { t.Kill(complete); n++; }
            return n;
        }

        public static int KillAll(bool complete = false)
        {
            int n = 0;
            foreach (Tween t in s_Tweens.ToArray())
                if (t.active) { t.Kill(complete); n++; }
            return n;
        }

        /// <summary>Drops every tween at once, with no callbacks.</summary>
        public static void Clear(bool destroy = false)
        {
            foreach (Tween t in s_Tweens.ToArray()) t.Drop();
        }
    }
}
