// Stand-in for DOTween (DG.Tweening): the chained settings, callbacks, sequence building and control calls.
namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { if (t != null) t.ease = ease; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { if (t != null && !t.started) t.delay = delay; return t; }
        public static T SetId<T>(this T t, object id) where T : Tween { if (t != null) t.id = id; return t; }

        /// <summary>loops -1 repeats forever.</summary>
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            if (t == null || t.started) return t;
            t.loops = loops < -1 || loops == 0 ? 1 : loops;
            t.loopType = loopType;
            return t;
        }

        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onUpdate = action; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onComplete = action; return t; }
        public static T OnKill<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onKill = action; return t; }

        /// <summary>Plays from the given value to the target's current one: the target jumps to the given value now.</summary>
        public static T From<T>(this T t) where T : Tweener
        {
            if (t != null && !t.started && t.active) t.from();
            return t;
        }

        public static Sequence Append(this Sequence s, Tween t) { s?.Add(t, s.duration); return s; }
        public static Sequence Insert(this Sequence s, float atPosition, Tween t) { s?.Add(t, atPosition); return s; }
        public static Sequence InsertCallback(this Sequence s, float atPosition, TweenCallback callback) { s?.Add(new CallbackTween(callback), atPosition); return s; }
    }

    public static class TweenExtensions
    {
        /// <summary>Stops and removes the tween; complete first moves it to its end (running OnComplete).</summary>
        public static void Kill(this Tween t, bool complete = false) { t?.Kill(complete); }
        public static T Pause<T>(this T t) where T : Tween { t?.SetPlaying(false); return t; }
        public static T Play<T>(this T t) where T : Tween { t?.SetPlaying(true); return t; }
    }
}
