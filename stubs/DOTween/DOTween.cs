// Stand-in for DOTween (DG.Tweening): tweens advance with the engine's scaled frame time, take their target from where it is
// to the end value (punch and shake end where they started), then run OnComplete; a Sequence plays Append-ed tweens one after
// another and Join-ed ones alongside the one before.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// Only two eases exist in this stub; DOTween offers many more.
    /// </summary>
    public enum Ease { Linear, OutQuad }

    public abstract class Tween
    {
        internal float delay, elapsed = -1;
        internal bool killed, complete;
        internal TweenCallback onComplete;
        internal Ease ease = Ease.OutQuad;

        internal abstract float Length { get; }
        internal abstract void Goto(float time);

        public void Kill() { killed = true; TweenManager.running.Remove(this); }

        internal void Complete()
        {
            complete = true;
            if (onComplete != null) onComplete();
        }
    }

    public class Tweener : Tween
    {
        internal Transform target;
        internal float duration;
        internal Action begin;
        internal Action<float> apply;
        bool begun;

        internal override float Length { get { return delay + duration; } }

        internal override void Goto(float time)
        {
            if (killed || complete || time < delay) return;
            if (target == null) { killed = true; return; }
            if (!begun) { begun = true; begin(); }
            float t = duration <= 0 ? 1 : Math.Min(1, (time - delay) / duration);
            apply(ease == Ease.Linear ? t : 1 - (1 - t) * (1 - t));
            if (t >= 1) Complete();
        }
    }

    public sealed class Sequence : Tween
    {
        readonly List<KeyValuePair<float, Tween>> items = new List<KeyValuePair<float, Tween>>();
        float lastStart;

        internal override float Length
        {
            get
            {
                float end = 0;
                foreach (KeyValuePair<float, Tween> i in items) end = Math.Max(end, i.Key + i.Value.Length);
                return delay + end;
            }
        }

        internal Sequence Add(Tween t, bool join)
        {
            TweenManager.running.Remove(t);
            lastStart = join ? lastStart : Length - delay;
            items.Add(new KeyValuePair<float, Tween>(lastStart, t));
            return this;
        }

        internal override void Goto(float time)
        {
            if (killed || complete || time < delay) return;
            foreach (KeyValuePair<float, Tween> i in items.ToArray())
                if (time - delay >= i.Key) i.Value.Goto(time - delay - i.Key);
            if (time >= Length) Complete();
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static Sequence Append(this Sequence s, Tween t) { return s.Add(t, false); }
        public static Sequence Join(this Sequence s, Tween t) { return s.Add(t, true); }
    }

    public static class DOTween
    {
        public static Sequence Sequence() { Sequence s = new Sequence(); TweenManager.running.Add(s); return s; }
    }

    internal static class TweenManager
    {
        internal static readonly List<Tween> running = new List<Tween>();

        internal static void Update(float dt)
        {
            foreach (Tween t in running.ToArray())
            {
                if (t.killed || t.complete) { running.Remove(t); continue; }
                t.elapsed = Math.Max(0, t.elapsed) + dt;
                UnityEngine.Engine.Guard(() => t.Goto(t.elapsed));
                if (t.killed || t.complete) running.Remove(t);
            }
        }

        internal static Tweener To(Transform target, float duration, Action begin, Action<float> apply)
        {
            Tweener t = new Tweener { target = target, duration = duration, begin = begin, apply = apply };
            running.Add(t);
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        static readonly System.Random shake = new System.Random();
        static float Shake() { return (float)(shake.NextDouble() * 2 - 1); }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 from = Vector3.zero;
            return TweenManager.To(target, duration, () => from = target.position, t => target.position = Vector3.Lerp(from, endValue, t));
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 from = Vector3.zero;
            return TweenManager.To(target, duration, () => from = target.localRotation.eulerAngles, t => target.localRotation = Quaternion.Euler(Vector3.Lerp(from, endValue, t)));
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 from = Vector3.zero;
            return TweenManager.To(target, duration, () => from = target.localScale, t => target.localScale = Vector3.Lerp(from, endValue, t));
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration) { return target.DOScale(Vector3.one * endValue, duration); }

        /// <summary>
        /// In this stub, elasticity is ignored and the swing is a sine that fades linearly to zero.
        /// DOTween's punch uses elasticity to shape its oscillation.
        /// </summary>
        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1)
        {
            Vector3 from = Vector3.zero;
            return TweenManager.To(target, duration, () => from = target.localScale,
                t => target.localScale = from + punch * ((float)Math.Sin(t * vibrato * Math.PI) * (1 - t))).SetEase(Ease.Linear);
        }

        /// <summary>
        /// In this stub, vibrato and randomness are ignored and every frame draws fresh random
        /// offsets. DOTween uses both parameters to shape the shake.
        /// </summary>
        public static Tweener DOShakeScale(this Transform target, float duration, float strength = 1, int vibrato = 10, float randomness = 90)
        {
            Vector3 from = Vector3.zero;
            return TweenManager.To(target, duration, () => from = target.localScale,
                t => target.localScale = t >= 1 ? from : from + new Vector3(Shake(), Shake(), 0) * (strength * (1 - t))).SetEase(Ease.Linear);
        }

        /// <summary>
        /// Vibrato and randomness are likewise ignored here, and only the z angle shakes.
        /// </summary>
        public static Tweener DOShakeRotation(this Transform target, float duration, float strength = 90, int vibrato = 10, float randomness = 90)
        {
            Vector3 from = Vector3.zero;
            return TweenManager.To(target, duration, () => from = target.localRotation.eulerAngles,
                t => target.localRotation = Quaternion.Euler(t >= 1 ? from : from + new Vector3(0, 0, Shake() * strength * (1 - t)))).SetEase(Ease.Linear);
        }

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration)
        {
            float from = 0;
            return TweenManager.To(target, duration, () => from = target.anchoredPosition.x,
                t => target.anchoredPosition = new Vector2(from + (endValue - from) * t, target.anchoredPosition.y));
        }
    }
}
