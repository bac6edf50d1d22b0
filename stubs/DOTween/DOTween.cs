// Replacement for the DG.Tweening tween library: real tweens stepped by the engine's frame loop,
// with only the shortcuts, settings and eases the game calls. A tween reads its start value when
// its delay ends; a zero duration snaps to the end value; a destroyed target ends its tweens.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using V4 = System.Numerics.Vector4;

namespace DG.Tweening
{
    /// <summary>
    /// Only these six eases can be set, where DOTween offers many more.
    /// </summary>
    public enum Ease { Linear, InQuad, OutQuad, OutSine, InBack, OutBack }

    public enum LoopType { Restart, Yoyo }

    public delegate void TweenCallback();

    public abstract class Tween
    {
        internal object target;
        internal float duration;
        internal float delay;
        internal Ease ease = Ease.OutQuad;
        internal int loops = 1;
        internal LoopType loopType;
        internal bool relative;
        internal TweenCallback onComplete;
        internal bool killed;
        internal bool begun;
        internal float elapsed;

        /// <summary>Whole length, delay included; infinite loops never end.</summary>
        internal float Length { get { return loops < 0 ? float.PositiveInfinity : delay + duration * loops; } }

        internal abstract void Begin();

        internal abstract void Apply(float position);

        /// <summary>Moves the tween to the given time from its creation; returns false once it ended.</summary>
        internal bool GoTo(float time)
        {
            if (killed)
                return false;
            if (target is UnityEngine.Object o && !o)
            {
                killed = true;
                return false;
            }
            elapsed = time;
            if (time < delay)
                return true;
            if (!begun)
            {
                begun = true;
                Begin();
            }
            float t = time - delay;
            bool end = loops >= 0 && t >= duration * loops;
            float position;
            if (duration <= 0 || end)
                position = loopType == LoopType.Yoyo && loops % 2 == 0 ? 0 : 1;
            else
            {
                int loop = (int)(t / duration);
                position = (t - loop * duration) / duration;
                if (loopType == LoopType.Yoyo && loop % 2 == 1)
                    position = 1 - position;
            }
            Apply(Eased(position));
            if (!end && duration > 0)
                return true;
            killed = true;
            onComplete?.Invoke();
            return false;
        }

        float Eased(float t)
        {
            const float s = 1.70158f;
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InQuad: return t * t;
                case Ease.OutSine: return (float)Math.Sin(t * Math.PI / 2);
                case Ease.InBack: return t * t * ((s + 1) * t - s);
                case Ease.OutBack: t -= 1; return t * t * ((s + 1) * t + s) + 1;
                default: return -t * (t - 2);
            }
        }
    }

    public sealed class Tweener : Tween
    {
        internal Func<V4> getter;
        internal Action<V4> setter;
        internal V4 startValue;
        internal V4 endValue;
        internal Action<float> custom;

        internal override void Begin()
        {
            if (getter == null)
                return;
            startValue = getter();
            if (relative)
                endValue += startValue;
        }

        internal override void Apply(float position)
        {
            if (custom != null)
                custom(position);
            else
                setter(V4.Lerp(startValue, endValue, position));
        }
    }

    public sealed class Sequence : Tween
    {
        internal readonly List<(float at, Tween tween)> items = new List<(float, Tween)>();

        internal override void Begin() { }

        internal override void Apply(float position)
        {
            float time = position * duration;
            foreach ((float at, Tween tween) in items)
                if (!tween.killed && time >= at)
                    tween.GoTo(time - at);
        }

        internal void Add(float at, Tween tween)
        {
            DOTween.tweens.Remove(tween);
            items.Add((at, tween));
            duration = Math.Max(duration, at + tween.Length);
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> tweens = new List<Tween>();

        public static Sequence Sequence()
        {
            Sequence s = new Sequence { ease = Ease.Linear };
            tweens.Add(s);
            return s;
        }

        internal static void Update(float deltaTime)
        {
            foreach (Tween t in tweens.ToArray())
                if (t.killed || !t.GoTo(t.elapsed + deltaTime))
                    tweens.Remove(t);
        }

        internal static void KillAll() { tweens.Clear(); }

        internal static int Kill(object target)
        {
            int n = 0;
            foreach (Tween t in tweens.ToArray())
                if (ReferenceEquals(t.target, target))
                {
                    t.killed = true;
                    tweens.Remove(t);
                    n++;
                }
            return n;
        }

        internal static Tweener To(object target, Func<V4> getter, Action<V4> setter, V4 endValue, float duration)
        {
            Tweener t = new Tweener { target = target, getter = getter, setter = setter, endValue = endValue, duration = duration };
            tweens.Add(t);
            return t;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween { t.loops = loops; t.loopType = loopType; return t; }
        public static T SetRelative<T>(this T t, bool isRelative = true) where T : Tween { t.relative = isRelative; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static Sequence Append(this Sequence s, Tween t) { s.Add(s.duration, t); return s; }
        public static Sequence Insert(this Sequence s, float atPosition, Tween t) { s.Add(atPosition, t); return s; }
    }

    public static class ShortcutExtensions
    {
        static V4 V(Vector3 v) { return new V4(v.x, v.y, v.z, 0); }
        static Vector3 P(V4 v) { return new Vector3(v.X, v.Y, v.Z); }
        static V4 C(Color c) { return new V4(c.r, c.g, c.b, c.a); }
        static Color K(V4 v) { return new Color(v.X, v.Y, v.Z, v.W); }

        /// <summary>Kills the target's tweens; a null target does nothing.</summary>
        public static int DOKill(this Component target)
        {
            // There is no complete argument here, so a kill never first snaps the tweens to their
            // end values as DOTween's DOKill(true) does.
            return target is null ? 0 : DOTween.Kill(target);
        }

        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration)
        {
            return DOTween.To(t, () => V(t.localScale), v => t.localScale = P(v), V(endValue), duration);
        }

        public static Tweener DOScale(this Transform t, float endValue, float duration)
        {
            return t.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration)
        {
            return DOTween.To(t, () => V(t.position), v => t.position = P(v), V(endValue), duration);
        }

        public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration)
        {
            return DOTween.To(t, () => V(t.localPosition), v => t.localPosition = P(v), V(endValue), duration);
        }

        public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration)
        {
            return DOTween.To(t, () => new V4(t.localPosition.y, 0, 0, 0), v => t.localPosition = new Vector3(t.localPosition.x, v.X, t.localPosition.z), new V4(endValue, 0, 0, 0), duration);
        }

        public static Tweener DOAnchorPos(this RectTransform t, Vector2 endValue, float duration)
        {
            return DOTween.To(t, () => V(t.anchoredPosition), v => t.anchoredPosition = P(v), V(endValue), duration);
        }

        public static Tweener DOAnchorPosX(this RectTransform t, float endValue, float duration)
        {
            return DOTween.To(t, () => new V4(t.anchoredPosition.x, 0, 0, 0), v => t.anchoredPosition = new Vector2(v.X, t.anchoredPosition.y), new V4(endValue, 0, 0, 0), duration);
        }

        public static Tweener DOAnchorPosY(this RectTransform t, float endValue, float duration)
        {
            return DOTween.To(t, () => new V4(t.anchoredPosition.y, 0, 0, 0), v => t.anchoredPosition = new Vector2(t.anchoredPosition.x, v.X), new V4(endValue, 0, 0, 0), duration);
        }

        /// <summary>Moves to endValue while hopping numJumps times jumpPower high.</summary>
        public static Tweener DOJumpAnchorPos(this RectTransform t, Vector2 endValue, float jumpPower, int numJumps, float duration)
        {
            Vector2? start = null;
            // Returns a plain Tweener with a linear ease and hops shaped by |sin|, where DOTween
            // builds a Sequence of eased half-jumps; with numJumps 2, at p = 0.25 the hop is
            // sin(0.5π) × jumpPower, its full height, and the start position is only read on the
            // first applied frame.
            Tweener tween = DOTween.To(t, null, null, default, duration);
            tween.ease = Ease.Linear;
            tween.custom = p =>
            {
                start = start ?? t.anchoredPosition;
                float hop = (float)Math.Abs(Math.Sin(p * Math.PI * numJumps)) * jumpPower;
                t.anchoredPosition = start.Value + (endValue - start.Value) * p + new Vector2(0, hop);
            };
            return tween;
        }

        public static Tweener DOColor(this Graphic g, Color endValue, float duration)
        {
            return DOTween.To(g, () => C(g.color), v => g.color = K(v), C(endValue), duration);
        }

        public static Tweener DOColor(this SpriteRenderer r, Color endValue, float duration)
        {
            return DOTween.To(r, () => C(r.color), v => r.color = K(v), C(endValue), duration);
        }

        public static Tweener DOFade(this Graphic g, float endValue, float duration)
        {
            return DOTween.To(g, () => new V4(g.color.a, 0, 0, 0), v => g.color = new Color(g.color.r, g.color.g, g.color.b, v.X), new V4(endValue, 0, 0, 0), duration);
        }

        public static Tweener DOFade(this SpriteRenderer r, float endValue, float duration)
        {
            return DOTween.To(r, () => new V4(r.color.a, 0, 0, 0), v => r.color = new Color(r.color.r, r.color.g, r.color.b, v.X), new V4(endValue, 0, 0, 0), duration);
        }

        /// <summary>Types endValue out, one more character as the tween goes on.</summary>
        public static Tweener DOText(this Text t, string endValue, float duration)
        {
            Tweener tween = DOTween.To(t, null, null, default, duration);
            tween.ease = Ease.Linear;
            // None of DOTween's rich-text or scramble options are taken; the text is always the
            // first round(length × p) characters of endValue.
            tween.custom = p => t.text = endValue.Substring(0, (int)Math.Round(endValue.Length * p));
            return tween;
        }
    }
}
