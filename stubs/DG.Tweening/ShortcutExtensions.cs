// Stand-in for DOTween (DG.Tweening): the DO… shortcuts on engine components; each tween's target is the component.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        static float Lerp(float a, float b, float p) => a + (b - a) * p;
        static float Snap(float v, bool snapping) => snapping ? Mathf.Round(v) : v;
        static Vector2 LerpV2(Vector2 a, Vector2 b, float p, bool snapping) => new Vector2(Snap(Lerp(a.x, b.x, p), snapping), Snap(Lerp(a.y, b.y, p), snapping));
        static Vector3 LerpV3(Vector3 a, Vector3 b, float p, bool snapping)
            => new Vector3(Snap(Lerp(a.x, b.x, p), snapping), Snap(Lerp(a.y, b.y, p), snapping), Snap(Lerp(a.z, b.z, p), snapping));
        internal static Color LerpColor(Color a, Color b, float p) => new Color(Lerp(a.r, b.r, p), Lerp(a.g, b.g, p), Lerp(a.b, b.b, p), Lerp(a.a, b.a, p));

        static Tweener Float(Object target, DOGetter<float> getter, DOSetter<float> setter, float end, float duration, bool snapping = false)
            => Tweener.Make(getter, setter, end, duration, (a, b, p) => Snap(Lerp(a, b, p), snapping), target);
        static Tweener V2(Object target, DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 end, float duration, bool snapping = false)
            => Tweener.Make(getter, setter, end, duration, (a, b, p) => LerpV2(a, b, p, snapping), target);
        static Tweener V3(Object target, DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 end, float duration, bool snapping = false)
            => Tweener.Make(getter, setter, end, duration, (a, b, p) => LerpV3(a, b, p, snapping), target);

        // Transform
        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration, bool snapping = false)
            => V3(t, () => t.position, v => t.position = v, endValue, duration, snapping);
        public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration, bool snapping = false)
            => V3(t, () => t.localPosition, v => t.localPosition = v, endValue, duration, snapping);
        public static Tweener DOLocalMoveX(this Transform t, float endValue, float duration, bool snapping = false)
            => Float(t, () => t.localPosition.x, x => { Vector3 p = t.localPosition; p.x = x; t.localPosition = p; }, endValue, duration, snapping);
        public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration, bool snapping = false)
            => Float(t, () => t.localPosition.y, y => { Vector3 p = t.localPosition; p.y = y; t.localPosition = p; }, endValue, duration, snapping);
        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration)
            => V3(t, () => t.localScale, v => t.localScale = v, endValue, duration);
        public static Tweener DOScale(this Transform t, float endValue, float duration)
            => V3(t, () => t.localScale, v => t.localScale = v, new Vector3(endValue, endValue, endValue), duration);
        public static Tweener DOScaleX(this Transform t, float endValue, float duration)
            => Float(t, () => t.localScale.x, x => { Vector3 s = t.localScale; s.x = x; t.localScale = s; }, endValue, duration);
        public static Tweener DOScaleY(this Transform t, float endValue, float duration)
            => Float(t, () => t.localScale.y, y => { Vector3 s = t.localScale; s.y = y; t.localScale = s; }, endValue, duration);

        /// <summary>Fast: to the given angles the short way round each axis; FastBeyond360: straight from the current angles; *AxisAdd: by the given angles.</summary>
        public static Tweener DORotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
            => Rotate(t, () => t.rotation, q => t.rotation = q, endValue, duration, mode);
        public static Tweener DOLocalRotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
            => Rotate(t, () => t.localRotation, q => t.localRotation = q, endValue, duration, mode);

        static Tweener Rotate(Transform t, DOGetter<Quaternion> getter, DOSetter<Quaternion> setter, Vector3 angles, float duration, RotateMode mode)
        {
            if (mode == RotateMode.LocalAxisAdd)
                return Tweener.Make(getter, setter, Quaternion.identity, duration, (a, b, p) => a * Quaternion.Euler(angles * p), t);
            if (mode == RotateMode.WorldAxisAdd)
                return Tweener.Make(getter, setter, Quaternion.identity, duration, (a, b, p) => Quaternion.Euler(angles * p) * a, t);
            return Tweener.Make(() => getter().eulerAngles, v => setter(Quaternion.Euler(v)), angles, duration, (a, b, p) =>
            {
                Vector3 d = b - a;
                if (mode == RotateMode.Fast) d = new Vector3(Mathf.DeltaAngle(a.x, b.x), Mathf.DeltaAngle(a.y, b.y), Mathf.DeltaAngle(a.z, b.z));
                return a + d * p;
            }, t);
        }

        /// <summary>Swings the scale by punch and back, vibrato times, each swing shrinking; ends on the start scale.</summary>
        public static Tweener DOPunchScale(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            Tweener tw = Tweener.Make(() => t.localScale, v => t.localScale = v, Vector3.zero, duration, (a, b, p) =>
            {
                if (p <= 0f || p >= 1f) return a;
                float swing = Mathf.Sin(p * Mathf.Max(1, vibrato) * Mathf.PI) * (1f - p);
                return a + punch * (swing < 0f ? swing * Mathf.Clamp01(elasticity) : swing);
            }, t);
            tw.ease = Ease.Linear;
            return tw;
        }

        // RectTransform
        public static Tweener DOAnchorPos(this RectTransform t, Vector2 endValue, float duration, bool snapping = false)
            => V2(t, () => t.anchoredPosition, v => t.anchoredPosition = v, endValue, duration, snapping);
        public static Tweener DOAnchorPos3D(this RectTransform t, Vector3 endValue, float duration, bool snapping = false)
            => V3(t, () => t.anchoredPosition3D, v => t.anchoredPosition3D = v, endValue, duration, snapping);
        public static Tweener DOSizeDelta(this RectTransform t, Vector2 endValue, float duration, bool snapping = false)
            => V2(t, () => t.sizeDelta, v => t.sizeDelta = v, endValue, duration, snapping);

        // UI
        public static Tweener DOFade(this CanvasGroup g, float endValue, float duration)
            => Float(g, () => g.alpha, a => g.alpha = a, endValue, duration);
        public static Tweener DOFade(this Graphic g, float endValue, float duration)
            => Float(g, () => g.color.a, a => { Color c = g.color; c.a = a; g.color = c; }, endValue, duration);
        public static Tweener DOColor(this Graphic g, Color endValue, float duration)
            => Tweener.Make(() => g.color, c => g.color = c, endValue, duration, LerpColor, g);
        public static Tweener DOFillAmount(this Image i, float endValue, float duration)
            => Float(i, () => i.fillAmount, f => i.fillAmount = f, Mathf.Clamp01(endValue), duration);
        public static Tweener DOValue(this Slider s, float endValue, float duration, bool snapping = false)
            => Float(s, () => s.value, v => s.value = v, endValue, duration, snapping);

        /// <summary>Kills the tweens whose target is this component; returns how many.</summary>
        public static int DOKill(this Component target, bool complete = false) => DOTween.Kill(target, complete);
    }
}
