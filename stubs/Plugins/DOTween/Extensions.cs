// Stand-in for DOTween's extension methods: tween settings, tween control, and the DO... shortcuts.
using System;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Core.PathCore;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; t.curve = null; return t; }
        public static T SetEase<T>(this T t, AnimationCurve curve) where T : Tween { t.curve = curve; return t; }
        public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops == 0 ? 1 : loops; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween { t.loopType = loopType; return t.SetLoops(loops); }
        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion) where T : Tween { t.autoKill = autoKillOnCompletion; return t; }
        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { t.onStart = action; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T OnWaypointChange<T>(this T t, TweenCallback<int> action) where T : Tween { t.onWaypointChange = action; return t; }

        // Plays from the given value to the target's present one; the target jumps to the given value now.
        public static T From<T>(this T t) where T : Tweener { t.SetFrom(); return t; }

        /// <summary>
        /// forwardDirection is ignored in this stub. DOTween uses it to set which way the target
        /// faces along the path.
        /// </summary>
        public static TweenerCore<Vector3, Path, PathOptions> SetLookAt(this TweenerCore<Vector3, Path, PathOptions> t, float lookAhead, Vector3? forwardDirection = null, Vector3? up = null)
        {
            t.plugOptions.orientType = OrientType.ToPath;
            t.plugOptions.lookAhead = lookAhead;
            t.plugOptions.up = up;
            return t;
        }

        public static Sequence Append(this Sequence s, Tween t) { return s.Add(s.duration, t, null, t.delay + t.FullDuration); }
        public static Sequence Join(this Sequence s, Tween t) { return s.Add(s.LastStart, t, null, t.delay + t.FullDuration); }
        public static Sequence AppendInterval(this Sequence s, float interval) { return s.Add(s.duration, null, null, interval); }
        public static Sequence AppendCallback(this Sequence s, TweenCallback callback) { return s.Add(s.duration, null, callback, 0); }
    }

    public static class TweenExtensions
    {
        // As in DOTween, killing a null tween only does nothing.
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || t.killed) return;
            if (complete) t.Complete();
            t.KillNow();
        }
        /// <summary>
        /// A null tween throws here. DOTween checks for null in Complete, IsPlaying and IsComplete,
        /// logs a warning and returns.
        /// </summary>
        public static void Complete(this Tween t)
        {
            if (t.killed || t.loops < 0) return;
            t.delayed = t.delay;
            t.Goto(t.FullDuration, true);
        }
        public static void Restart(this Tween t, bool includeDelay = true)
        {
            if (t == null || t.killed) return;
            t.Rewind();
            if (includeDelay) t.delayed = 0;
            t.playing = true;
        }
        public static bool IsActive(this Tween t) { return t != null && !t.killed; }
        public static bool IsPlaying(this Tween t) { return t.playing && !t.complete && !t.killed; }
        public static bool IsComplete(this Tween t) { return t.complete; }
    }

    public static class ShortcutExtensions
    {
        internal static TweenerCore<T, T, O> Make<T, O>(DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, UnityEngine.Object target, Func<T, T, float, T> lerp) where O : struct
        {
            var t = new TweenerCore<T, T, O> { endValue = endValue, duration = duration, target = target };
            t.read = () => getter();
            t.write = (a, b, f) => setter(lerp(a, b, f));
            return t;
        }

        internal static float Lerp(float a, float b, float f) { return a + (b - a) * f; }
        static Vector2 Lerp(Vector2 a, Vector2 b, float f) { return Vector2.LerpUnclamped(a, b, f); }
        static Vector3 Lerp(Vector3 a, Vector3 b, float f) { return Vector3.LerpUnclamped(a, b, f); }
        static Vector2 Snap(Vector2 v) { return new Vector2(Mathf.Round(v.x), Mathf.Round(v.y)); }
        static Vector3 Snap(Vector3 v) { return new Vector3(Mathf.Round(v.x), Mathf.Round(v.y), Mathf.Round(v.z)); }
        static Func<Vector3, Vector3, float, Vector3> V3(bool snapping) { return snapping ? (a, b, f) => Snap(Lerp(a, b, f)) : Lerp; }

        // Tweens one axis (0 x, 1 y, 2 z) of a vector, leaving the other axes as they are at each step.
        static TweenerCore<Vector3, Vector3, VectorOptions> Axis(DOGetter<Vector3> getter, DOSetter<Vector3> setter, int axis, float endValue, float duration, UnityEngine.Object target, bool snapping)
        {
            Vector3 end = getter();
            end[axis] = endValue;
            var t = Make<Vector3, VectorOptions>(getter, setter, end, duration, target, Lerp);
            t.write = (a, b, f) => { Vector3 v = getter(); v[axis] = Lerp(a[axis], b[axis], f); setter(snapping ? Snap(v) : v); };
            return t;
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        { return Make<Vector3, VectorOptions>(() => target.position, v => target.position = v, endValue, duration, target, V3(snapping)); }
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        { return Axis(() => target.position, v => target.position = v, 0, endValue, duration, target, snapping); }
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        { return Make<Vector3, VectorOptions>(() => target.localPosition, v => target.localPosition = v, endValue, duration, target, V3(snapping)); }
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        { return Axis(() => target.localPosition, v => target.localPosition = v, 0, endValue, duration, target, snapping); }
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        { return Axis(() => target.localPosition, v => target.localPosition = v, 1, endValue, duration, target, snapping); }
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, Vector3 endValue, float duration)
        { return Make<Vector3, VectorOptions>(() => target.localScale, v => target.localScale = v, endValue, duration, target, Lerp); }
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, float endValue, float duration)
        { return target.DOScale(new Vector3(endValue, endValue, endValue), duration); }
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScaleX(this Transform target, float endValue, float duration)
        { return Axis(() => target.localScale, v => target.localScale = v, 0, endValue, duration, target, false); }
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScaleY(this Transform target, float endValue, float duration)
        { return Axis(() => target.localScale, v => target.localScale = v, 1, endValue, duration, target, false); }

        // Turns by the shortest way on each axis to the given euler angles.
        public static TweenerCore<Quaternion, Vector3, QuaternionOptions> DORotate(this Transform target, Vector3 endValue, float duration)
        {
            var t = new TweenerCore<Quaternion, Vector3, QuaternionOptions> { endValue = endValue, duration = duration, target = target };
            t.read = () => target.eulerAngles;
            t.write = (a, b, f) =>
            {
                var d = new Vector3(Mathf.DeltaAngle(a.x, b.x), Mathf.DeltaAngle(a.y, b.y), Mathf.DeltaAngle(a.z, b.z));
                target.rotation = Quaternion.Euler(a + d * f);
            };
            return t;
        }

        // Moves along the waypoints from where the target is when the tween starts (always in 3D, whatever pathMode says).
        public static TweenerCore<Vector3, Path, PathOptions> DOPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10)
        {
            var p = new Path(pathType, path, resolution);
            var t = new TweenerCore<Vector3, Path, PathOptions> { startValue = p, endValue = p, duration = duration, target = target };
            t.read = () => { p.Begin(target.position); return p; };
            t.write = (a, b, f) =>
            {
                int wp;
                target.position = p.At(f, out wp);
                if (t.plugOptions.orientType == OrientType.ToPath && f < 1)
                {
                    int ignored;
                    Vector3 dir = p.At(Math.Min(1, f + Math.Max(t.plugOptions.lookAhead, 0.0001f)), out ignored) - target.position;
                    if (dir.sqrMagnitude > 1e-10f) target.rotation = Quaternion.LookRotation(dir, t.plugOptions.up ?? Vector3.up);
                }
                if (wp != p.current) { p.current = wp; if (t.onWaypointChange != null) t.onWaypointChange(wp); }
            };
            return t;
        }

        // Shakes the local position by up to 'strength', fading out, and puts it back at the end.
        public static Tweener DOShakePosition(this Transform target, float duration, float strength = 1, int vibrato = 10, float randomness = 90, bool snapping = false, bool fadeOut = true)
        {
            var rnd = new System.Random();
            var t = Make<Vector3, VectorOptions>(() => target.localPosition, v => target.localPosition = v, Vector3.zero, duration, target, Lerp);
            t.ease = Ease.Linear;
            t.read = () => target.localPosition;
            t.write = (origin, unused, f) =>
            {
                float k = f >= 1 ? 0 : strength * (fadeOut ? 1 - f : 1);
                Vector3 v = origin + new Vector3((float)rnd.NextDouble() * 2 - 1, (float)rnd.NextDouble() * 2 - 1, (float)rnd.NextDouble() * 2 - 1) * k;
                target.localPosition = snapping ? Snap(v) : v;
            };
            return t;
        }

        public static TweenerCore<Vector2, Vector2, VectorOptions> DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        { return Make<Vector2, VectorOptions>(() => target.anchoredPosition, v => target.anchoredPosition = v, endValue, duration, target, snapping ? (a, b, f) => Snap(Lerp(a, b, f)) : (Func<Vector2, Vector2, float, Vector2>)Lerp); }
        public static TweenerCore<Vector2, Vector2, VectorOptions> DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            var t = target.DOAnchorPos(new Vector2(target.anchoredPosition.x, endValue), duration, snapping);
            t.write = (a, b, f) => { Vector2 v = target.anchoredPosition; v.y = Lerp(a.y, b.y, f); target.anchoredPosition = snapping ? Snap(v) : v; };
            return t;
        }

        public static TweenerCore<float, float, FloatOptions> DOFillAmount(this Image target, float endValue, float duration)
        { return Make<float, FloatOptions>(() => target.fillAmount, v => target.fillAmount = v, Mathf.Clamp01(endValue), duration, target, Lerp); }

        public static TweenerCore<Color, Color, ColorOptions> DOFade(this Graphic target, float endValue, float duration)
        {
            Color end = target.color;
            end.a = endValue;
            return Make<Color, ColorOptions>(() => target.color, v => target.color = v, end, duration, target, (a, b, f) => { Color c = target.color; c.a = Lerp(a.a, b.a, f); return c; });
        }

        public static TweenerCore<float, float, FloatOptions> DOFade(this AudioSource target, float endValue, float duration)
        { return Make<float, FloatOptions>(() => target.volume, v => target.volume = v, Mathf.Clamp01(endValue), duration, target, Lerp); }
    }
}
