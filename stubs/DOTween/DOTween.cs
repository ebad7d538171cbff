// Stand-in for DOTween (the tween package): Vector3 and Color tweens advanced each frame in scaled time.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
    public delegate void TweenCallback();

    public abstract class Tween
    {
        internal float delay;
        internal float duration;
        internal float elapsed;
        internal bool started;
        internal bool killed;
        internal TweenCallback onComplete;

        internal abstract void Begin();
        internal abstract void Apply(float progress);
    }

    public abstract class Tweener : Tween
    {
    }

    class Tweener<T> : Tweener
    {
        internal DOGetter<T> getter;
        internal DOSetter<T> setter;
        internal Func<T, T, float, T> lerp;
        internal T start;
        internal T end;

        internal override void Begin() { start = getter(); }
        internal override void Apply(float progress) { setter(lerp(start, end, progress)); }
    }

    public static class DOTween
    {
        public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            return Play(getter, setter, endValue, duration, (a, b, p) => a + (b - a) * p);
        }

        public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
        {
            return Play(getter, setter, endValue, duration, (a, b, p) => new Color(a.r + (b.r - a.r) * p, a.g + (b.g - a.g) * p, a.b + (b.b - a.b) * p, a.a + (b.a - a.a) * p));
        }

        static Tweener Play<T>(DOGetter<T> getter, DOSetter<T> setter, T end, float duration, Func<T, T, float, T> lerp)
        {
            Tweener<T> t = new Tweener<T> { getter = getter, setter = setter, end = end, duration = duration, lerp = lerp };
            DOTweenComponent.Get().tweens.Add(t);
            return t;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }
    }

    public static class TweenExtensions
    {
        /// <summary>Stops the tween; does nothing on a null tween.</summary>
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t != null)
                t.killed = true;
        }
    }

    /// <summary>The hidden object that advances the tweens, made on first use as DOTween does.</summary>
    class DOTweenComponent : MonoBehaviour
    {
        static DOTweenComponent instance;
        internal readonly List<Tween> tweens = new List<Tween>();

        internal static DOTweenComponent Get()
        {
            if (instance == null)
                instance = new GameObject("[DOTween]").AddComponent<DOTweenComponent>();
            return instance;
        }

        void Update()
        {
            foreach (Tween t in tweens.ToArray())
            {
                t.elapsed += Time.deltaTime;
                if (t.killed || t.elapsed < t.delay)
                {
                    if (t.killed)
                        tweens.Remove(t);
                    continue;
                }
                if (!t.started)
                {
                    t.started = true;
                    t.Begin();
                }
                float progress = t.duration <= 0 ? 1 : Math.Min(1, (t.elapsed - t.delay) / t.duration);
                t.Apply(progress);
                if (progress >= 1)
                {
                    tweens.Remove(t);
                    t.killed = true;
                    t.onComplete?.Invoke();
                }
            }
        }
    }
}
