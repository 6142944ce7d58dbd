// Stand-in for DOTween (DG.Tweening) core: tweens and sequences, advanced each frame by the engine's player loop.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using DG.Tweening.Core.Easing;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate void TweenCallback<in T>(T value);
    /// <summary>
    /// DOTween also has an Incremental loop type, which this stub lacks.
    /// </summary>
    public enum LoopType { Restart, Yoyo }

    public abstract class Tween
    {
        internal float duration, delay, delayed, position;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal AnimationCurve curve;
        internal bool autoKill = true, playing = true, started, complete, killed;
        internal Sequence parent;
        internal UnityEngine.Object target;
        internal TweenCallback onStart, onUpdate, onComplete;
        internal TweenCallback<int> onWaypointChange;

        internal Tween() { DOTween.Add(this); }

        internal float FullDuration { get { return loops < 0 ? float.PositiveInfinity : duration * loops; } }
        internal bool TargetGone { get { return !ReferenceEquals(target, null) && target == null; } }

        // Reads the start values when the tween first plays.
        internal virtual void Startup() { }
        // Puts the target at fraction 'f' (0..1) of loop number 'loop'.
        internal abstract void Apply(int loop, float f, bool callbacks);
        internal virtual void NewLoop() { }
        internal virtual void Rewind() { position = 0; complete = false; }
        // A sequence kills the tweens it holds too.
        internal virtual void KillNow() { killed = true; }

        internal void Advance(float dt)
        {
            if (delayed < delay)
            {
                delayed += dt;
                if (delayed < delay) return;
                dt = delayed - delay;
                delayed = delay;
            }
            Goto(position + dt, true);
        }

        // Moves to time 'to' (within the loops, delay excluded), firing the callbacks passed on the way.
        internal void Goto(float to, bool callbacks)
        {
            if (killed) return;
            if (!started)
            {
                started = true;
                Startup();
                if (callbacks && onStart != null) onStart();
                if (killed) return;
            }
            float full = FullDuration;
            int prevLoop = duration > 0 && position < full ? (int)(position / duration) : loops - 1;
            float pos = Math.Max(0, Math.Min(to, full));
            int loop = 0;
            float f = 1;
            if (duration > 0 && pos < full)
            {
                loop = (int)(pos / duration);
                f = (pos - loop * duration) / duration;
            }
            else if (duration > 0) loop = loops - 1;
            if (loop != prevLoop) NewLoop();
            position = pos;
            Apply(loop, f, callbacks);
            if (killed) return;
            if (callbacks && onUpdate != null) onUpdate();
            if (position >= full && !complete)
            {
                complete = true;
                if (callbacks && onComplete != null) onComplete();
                if (complete && autoKill && parent == null) killed = true;
            }
        }

        internal float Eased(float f) { return curve != null ? curve.Evaluate(f) : EaseManager.Evaluate(ease, f); }
    }

    public abstract class Tweener : Tween
    {
        internal bool isFrom;
        internal abstract void SetFrom();
    }
}

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    // A tween of a value of the target: T1 is the target's type, T2 the type tweened between.
    public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
    {
        public T2 startValue, endValue;
        public TPlugOptions plugOptions;
        internal Func<T2> read;                  // the target's current value
        internal Action<T2, T2, float> write;    // sets the target between two values

        internal override void Startup() { if (!isFrom) startValue = read(); }
        internal override void SetFrom()
        {
            isFrom = true;
            startValue = endValue;
            endValue = read();
            write(startValue, endValue, 0);
        }
        internal override void Apply(int loop, float f, bool callbacks)
        {
            if (loopType == LoopType.Yoyo && loop % 2 == 1) f = 1 - f;
            write(startValue, endValue, Eased(f));
        }
        internal override void Rewind()
        {
            if (started) write(startValue, endValue, Eased(0));
            base.Rewind();
        }
    }

    // Drives the live tweens from the player loop; made on first use and kept across scene loads.
    public class DOTweenComponent : MonoBehaviour
    {
        /// <summary>
        /// Every tween advances by the scaled Time.deltaTime of Update. DOTween also offers late,
        /// fixed and time-scale-independent updates and a global timeScale, none of which this stub
        /// has.
        /// </summary>
        void Update() { DOTween.Update(Time.deltaTime); }
    }
}

namespace DG.Tweening
{
    public sealed class Sequence : Tween
    {
        struct Item { public float at; public Tween tween; public TweenCallback callback; }
        readonly List<Item> items = new List<Item>();
        float lastStart, passed = -1;

        internal Sequence() { }

        internal Sequence Add(float at, Tween t, TweenCallback cb, float length)
        {
            if (t != null) t.parent = this;
            if (t != null || cb != null) items.Add(new Item { at = at, tween = t, callback = cb });
            lastStart = at;
            duration = Math.Max(duration, at + length);
            if (complete && !killed && loops > 0 && position < FullDuration) complete = false;
            return this;
        }
        internal float LastStart { get { return lastStart; } }

        internal override void Apply(int loop, float f, bool callbacks)
        {
            float now = f * duration, before = passed;
            passed = now;
            for (int i = 0; i < items.Count && !killed; i++)
            {
                Item it = items[i];
                if (it.callback != null)
                {
                    if (callbacks && it.at > before && it.at <= now) it.callback();
                    continue;
                }
                Tween t = it.tween;
                if (t.killed || now < it.at + t.delay || (t.complete && now >= it.at + t.delay + t.FullDuration)) continue;
                if (t.TargetGone) { t.killed = true; continue; }
                t.Goto(now - it.at - t.delay, callbacks);
            }
        }

        internal override void NewLoop() { Rewind(); }

        internal override void Rewind()
        {
            for (int i = items.Count - 1; i >= 0; i--)
                if (items[i].tween != null) items[i].tween.Rewind();
            passed = -1;
            base.Rewind();
        }

        internal override void KillNow()
        {
            base.KillNow();
            foreach (Item it in items) it.tween?.KillNow();
        }
    }

    public static class DOTween
    {
        static readonly List<Tween> live = new List<Tween>();
        static DOTweenComponent driver;

        internal static void Add(Tween t)
        {
            live.Add(t);
            if (driver == null)
            {
                var go = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                driver = go.AddComponent<DOTweenComponent>();
            }
        }

        internal static void Update(float dt)
        {
            Tween[] now = live.ToArray();
            foreach (Tween t in now)
            {
                if (t.killed || t.parent != null) { live.Remove(t); continue; }
                if (!t.playing || t.complete) continue;
                if (t.TargetGone) { t.killed = true; continue; }
                try { t.Advance(dt); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        public static Sequence Sequence() { return new Sequence(); }

        public static TweenerCore<float, float, FloatOptions> To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return ShortcutExtensions.Make<float, FloatOptions>(getter, setter, endValue, duration, null, ShortcutExtensions.Lerp);
        }

        public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration)
        {
            return ShortcutExtensions.Make<float, FloatOptions>(() => startValue, setter, endValue, duration, null, ShortcutExtensions.Lerp);
        }
    }
}
