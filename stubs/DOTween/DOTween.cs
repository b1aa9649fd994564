// Stand-in for the DOTween tween library: tweens and sequences advance with the engine's frames
// (a hidden DOTween object's Update) and fire their callbacks. Every ease runs linear.
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T value);
}

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { Linear, InOutSine, InOutBack }

    public abstract class Tween
    {
        internal object id;
        internal TweenCallback onStart, onComplete;
        internal float delay, duration, position;
        internal int loops = 1, completedLoops;
        internal bool autoKill = true, playing = true, killed, started, completed;

        internal float Length { get { return delay + duration; } }

        internal abstract void Capture();

        internal abstract void Apply(float t);

        internal virtual void Rewind() { }

        /// <summary>Moves to a point of its own timeline: the start is captured and OnStart fired
        /// once, the loop applied, OnComplete fired when the last loop ends.</summary>
        internal void Render()
        {
            float active = position - delay;
            if (active < 0f || completed) return;
            if (!started)
            {
                started = true;
                Capture();
                if (onStart != null) onStart();
            }
            while (true)
            {
                float t = active - completedLoops * duration;
                if (t < duration)
                {
                    Apply(t / duration);
                    return;
                }
                Apply(1f);
                completedLoops++;
                if (loops >= 0 && completedLoops >= loops || duration <= 0f)
                {
                    completed = true;
                    playing = false;
                    if (onComplete != null) onComplete();
                    if (autoKill) killed = true;
                    return;
                }
                Rewind();
            }
        }

        public void Restart(bool includeDelay = true)
        {
            position = includeDelay ? 0f : delay;
            completedLoops = 0;
            completed = false;
            killed = false;
            playing = true;
            Rewind();
            if (!DOTween.tweens.Contains(this)) DOTween.tweens.Add(this);
        }
    }

    public class Tweener : Tween
    {
        private readonly Action capture;
        private readonly Action<float> apply;

        internal Tweener(Action capture, Action<float> apply, float duration)
        {
            this.capture = capture;
            this.apply = apply;
            this.duration = duration;
        }

        internal override void Capture() { capture(); }

        internal override void Apply(float t) { apply(t); }
    }

    public sealed class Sequence : Tween
    {
        private readonly List<(Tween tween, float start)> items = new List<(Tween, float)>();
        private float lastStart;

        internal Sequence() { }

        internal void Insert(Tween tween, float start)
        {
            DOTween.tweens.Remove(tween);
            items.Add((tween, start));
            lastStart = start;
            duration = Math.Max(duration, start + tween.Length);
        }

        public Sequence Append(Tween tween)
        {
            Insert(tween, duration);
            return this;
        }

        public Sequence Join(Tween tween)
        {
            Insert(tween, lastStart);
            return this;
        }

        internal override void Capture() { }

        internal override void Apply(float t)
        {
            float at = t * duration;
            foreach ((Tween tween, float start) in items)
            {
                if (at < start && !tween.started) continue;
                tween.position = Math.Min(at - start, tween.Length);
                tween.Render();
            }
        }

        internal override void Rewind()
        {
            foreach ((Tween tween, float start) in items)
            {
                tween.completed = false;
                tween.completedLoops = 0;
                tween.position = 0f;
            }
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> tweens = new List<Tween>();
        private static GameObject runner;

        static DOTween()
        {
            Engine.Resetting += () =>
            {
                tweens.Clear();
                runner = null;
            };
        }

        internal static T Add<T>(T tween) where T : Tween
        {
            if (runner == null)
            {
                runner = new GameObject("[DOTween]");
                runner.AddComponent<DOTweenComponent>();
            }
            tweens.Add(tween);
            return tween;
        }

        internal static Tweener Make<T>(DOGetter<T> getter, DOSetter<T> setter, T end, float duration, Func<T, T, float, T> lerp)
        {
            T from = default(T);
            return Add(new Tweener(() => from = getter(), t => setter(lerp(from, end, t)), duration));
        }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return Make(getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t);
        }

        public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
        {
            return Make(getter, setter, endValue, duration, (a, b, t) => (int)Math.Round(a + (b - a) * t));
        }

        public static Sequence Sequence() { return Add(new Sequence()); }

        private static IEnumerable<Tween> WithId(object id) { return tweens.Where(t => Equals(t.id, id) && !t.killed).ToArray(); }

        public static void Kill(object id, bool complete = false)
        {
            foreach (Tween t in WithId(id))
            {
                if (complete && t.loops >= 0)
                {
                    t.position = t.delay + t.duration * t.loops;
                    t.Render();
                }
                t.killed = true;
            }
            tweens.RemoveAll(t => t.killed);
        }

        public static void Pause(object id)
        {
            foreach (Tween t in WithId(id)) t.playing = false;
        }

        public static bool IsTweening(object id) { return WithId(id).Any(t => t.playing); }

        internal static void Update(float dt)
        {
            foreach (Tween t in tweens.ToArray())
            {
                if (t.killed || !t.playing) continue;
                t.position += dt;
                t.Render();
            }
            tweens.RemoveAll(t => t.killed);
        }
    }

    /// <summary>The hidden object whose Update advances every tween.</summary>
    internal class DOTweenComponent : MonoBehaviour
    {
        private void Update() { DOTween.Update(Time.deltaTime); }
    }

    public static class TweenSettingsExtensions
    {
        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { t.onStart = action; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T SetId<T>(this T t, object id) where T : Tween { t.id = id; return t; }
        public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops; return t; }
        public static T SetAutoKill<T>(this T t, bool autoKill) where T : Tween { t.autoKill = autoKill; return t; }
        public static T Play<T>(this T t) where T : Tween { t.playing = true; return t; }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            return DOTween.To(() => target.localPosition.x, x => target.localPosition = new Vector3(x, target.localPosition.y, target.localPosition.z), endValue, duration);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return DOTween.To(() => target.localPosition.y, y => target.localPosition = new Vector3(target.localPosition.x, y, target.localPosition.z), endValue, duration);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.Make(() => target.localPosition, v => target.localPosition = v, endValue, duration, Vector3.LerpUnclamped);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return DOTween.Make(() => target.localScale, v => target.localScale = v, Vector3.one * endValue, duration, Vector3.LerpUnclamped);
        }

        public static Tweener DOLocalRotateQuaternion(this Transform target, Quaternion endValue, float duration)
        {
            return DOTween.Make(() => target.localRotation, q => target.localRotation = q, endValue, duration, Quaternion.LerpUnclamped);
        }
    }
}
