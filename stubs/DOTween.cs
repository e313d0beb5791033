/*
 * Stand-in for the DOTween tweening library (DG.Tweening): the calls the game's scripts make. A
 * tween runs on the engine's clock for its duration, leaves its target at the end value, then
 * calls OnComplete. A sequence starts on the frame after it is made and runs its parts one after
 * another; once it has started or been killed it takes no more parts, and a finished one is killed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { Unset, Linear, OutQuint }

    public abstract class Tween
    {
        internal TweenCallback onComplete;
        internal object target;
        internal bool killed;

        /// <summary>Moves the tween on by dt seconds; true once it has reached its end.</summary>
        internal abstract bool Advance(float dt);

        public void Kill(bool complete = false)
        {
            if (complete) Advance(float.MaxValue);
            killed = true;
            (this as Sequence)?.Clear();
            DOTween.running.Remove(this);
        }
    }

    public sealed class Tweener : Tween
    {
        private readonly float duration;
        private readonly Func<Action<float>> begin;
        private Action<float> apply;
        private float elapsed;

        internal Tweener(object target, float duration, Func<Action<float>> begin)
        {
            this.target = target;
            this.duration = duration;
            this.begin = begin;
        }

        internal override bool Advance(float dt)
        {
            if (apply == null) apply = begin();
            elapsed += dt;
            float t = duration <= 0 ? 1 : Math.Min(1f, elapsed / duration);
            apply(t);
            return t >= 1;
        }
    }

    public sealed class Sequence : Tween
    {
        private readonly List<Tween> parts = new List<Tween>();
        private bool started;

        public Sequence Append(Tween t)
        {
            if (started || killed) return this;
            DOTween.running.Remove(t);
            parts.Add(t);
            return this;
        }

        internal override bool Advance(float dt)
        {
            started = true;
            while (parts.Count > 0)
            {
                var part = parts[0];
                if (!part.killed && !part.Advance(dt)) return false;
                parts.RemoveAt(0);
                if (!part.killed) part.onComplete?.Invoke();
                dt = 0;
            }
            return true;
        }

        internal void Clear() => parts.Clear();
    }

    public static class DOTween
    {
        internal static readonly List<Tween> running = new List<Tween>();

        static DOTween()
        {
            Host.Frame += Update;
        }

        public static void Init() { }

        public static Sequence Sequence()
        {
            var seq = new Sequence();
            running.Add(seq);
            return seq;
        }

        internal static Tweener Add(object target, float duration, Func<Action<float>> begin)
        {
            var t = new Tweener(target, duration, begin);
            running.Add(t);
            return t;
        }

        internal static Sequence Wrap(Tween t) => Sequence().Append(t);

        internal static void KillTarget(object target)
        {
            foreach (var t in running.Where(t => t.target == target).ToList()) t.Kill();
        }

        private static void Update(float dt)
        {
            foreach (var t in running.ToList())
            {
                if (t.killed || !running.Contains(t) || !t.Advance(dt)) continue;
                running.Remove(t);
                t.killed = true;
                t.onComplete?.Invoke();
            }
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween => t;
    }

    public static class ShortcutExtensions
    {
        private static float Lerp(float a, float b, float t) => a + (b - a) * t;

        // Shortest turn from a to b, in degrees.
        private static float DeltaAngle(float a, float b)
        {
            float d = (b - a) % 360f;
            if (d > 180f) d -= 360f;
            if (d < -180f) d += 360f;
            return d;
        }

        public static void DOKill(this Component target, bool complete = false) => DOTween.KillTarget(target);

        public static Tweener DOScale(this Transform t, float end, float duration) =>
            DOTween.Add(t, duration, () => { var s = t.localScale; return k => t.localScale = Vector3.Lerp(s, Vector3.one * end, k); });

        public static Tweener DOScaleY(this Transform t, float end, float duration) =>
            DOTween.Add(t, duration, () => { var s = t.localScale; return k => t.localScale = new Vector3(s.x, Lerp(s.y, end, k), s.z); });

        public static Tweener DOLocalMoveX(this Transform t, float end, float duration) =>
            DOTween.Add(t, duration, () => { var s = t.localPosition; return k => t.localPosition = new Vector3(Lerp(s.x, end, k), t.localPosition.y, t.localPosition.z); });

        public static Tweener DOLocalMoveY(this Transform t, float end, float duration) =>
            DOTween.Add(t, duration, () => { var s = t.localPosition; return k => t.localPosition = new Vector3(t.localPosition.x, Lerp(s.y, end, k), t.localPosition.z); });

        public static Tweener DOLocalMove(this Transform t, Vector3 end, float duration) =>
            DOTween.Add(t, duration, () => { var s = t.localPosition; return k => t.localPosition = Vector3.Lerp(s, end, k); });

        public static Tweener DOMove(this Transform t, Vector3 end, float duration) =>
            DOTween.Add(t, duration, () => { var s = t.position; return k => t.position = Vector3.Lerp(s, end, k); });

        public static Tweener DORotate(this Transform t, Vector3 end, float duration) =>
            DOTween.Add(t, duration, () =>
            {
                var s = t.rotation.eulerAngles;
                var d = new Vector3(DeltaAngle(s.x, end.x), DeltaAngle(s.y, end.y), DeltaAngle(s.z, end.z));
                return k => t.rotation = Quaternion.Euler(k >= 1 ? end : s + d * k);
            });

        public static Tweener DOShakeScale(this Transform t, float duration, float strength, int vibrato, float randomness, bool fadeOut) =>
            DOTween.Add(t, duration, () => { var s = t.localScale; return k => t.localScale = k >= 1 ? s : s + Vector3.one * ((UnityEngine.Random.value - 0.5f) * strength); });

        public static Tweener DOShakePosition(this Camera c, float duration, float strength, int vibrato, float randomness, bool fadeOut) =>
            DOTween.Add(c, duration, () =>
            {
                var s = c.transform.localPosition;
                return k => c.transform.localPosition = k >= 1 ? s
                    : s + new Vector3(UnityEngine.Random.value - 0.5f, UnityEngine.Random.value - 0.5f) * strength;
            });

        public static Tweener DOOrthoSize(this Camera c, float end, float duration) =>
            DOTween.Add(c, duration, () => { var s = c.orthographicSize; return k => c.orthographicSize = Lerp(s, end, k); });

        public static Tweener DOColor(this Graphic g, Color end, float duration) =>
            DOTween.Add(g, duration, () => { var s = g.color; return k => g.color = Color.Lerp(s, end, k); });

        public static Tweener DOFade(this Graphic g, float end, float duration) =>
            DOTween.Add(g, duration, () => { var s = g.color; return k => g.color = new Color(s.r, s.g, s.b, Lerp(s.a, end, k)); });

        public static Tweener DOColor(this SpriteRenderer r, Color end, float duration) =>
            DOTween.Add(r, duration, () => { var s = r.color; return k => r.color = Color.Lerp(s, end, k); });

        public static Sequence DOGradientColor(this Graphic g, Gradient gradient, float duration) =>
            DOTween.Wrap(DOTween.Add(g, duration, () => k => g.color = gradient.Evaluate(k)));

        public static Sequence DOGradientColor(this SpriteRenderer r, Gradient gradient, float duration) =>
            DOTween.Wrap(DOTween.Add(r, duration, () => k => r.color = gradient.Evaluate(k)));
    }
}
