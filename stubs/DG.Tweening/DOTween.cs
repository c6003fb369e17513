// Stand-in for DOTween: tweens and sequences that move their targets over the frames, driven by a
// hidden updater object. Only what the dialogs call.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    /// <summary>
    /// This stub has only these three eases, while DOTween has many more.
    /// </summary>
    public enum Ease
    {
        Linear,
        OutBack,
        InBack
    }

    public abstract class Tween
    {
        internal const float DefaultOvershoot = 1.70158f;

        internal float position;
        internal bool isPlaying = true;
        internal bool isComplete;
        internal bool autoKill = true;
        internal bool isNested;
        /// <summary>
        /// New tweens here default to Linear, while DOTween's default ease is OutQuad, so a tween
        /// with no SetEase moves differently.
        /// </summary>
        internal Ease ease = Ease.Linear;
        internal float overshoot = DefaultOvershoot;
        internal Action onComplete;
        private int startFrame;

        protected Tween()
        {
            startFrame = Time.frameCount;
            TweenUpdater.Track(this);
        }

        internal abstract float Duration { get; }

        internal abstract bool IsTargetGone { get; }

        /// <summary>
        /// Puts the target where the tween is at this time.
        /// </summary>
        internal abstract void Goto(float time);

        public float Elapsed(bool includeLoops = true)
        {
            return position;
        }

        public void Restart(bool includeDelay = true, float changeDelayTo = -1)
        {
            Goto(0);
            isComplete = false;
            isPlaying = true;
            startFrame = Time.frameCount;
            // A tween that finished with autoKill on is tracked again here and plays again.
            // DOTween ignores calls on a tween it has killed.
            if (!isNested)
                TweenUpdater.Track(this);
        }

        public void Complete()
        {
            if (isComplete)
                return;
            Goto(Duration);
            Finish();
        }

        /// <summary>
        /// A tween does not move in the frame that it starts, so it starts moving on the next one.
        /// </summary>
        internal void Advance(float deltaTime)
        {
            if (!isPlaying || isComplete || startFrame == Time.frameCount)
                return;
            Goto(Math.Min(position + deltaTime, Duration));
            if (position >= Duration)
                Finish();
        }

        private void Finish()
        {
            isPlaying = false;
            isComplete = true;
            onComplete?.Invoke();
            if (autoKill)
                TweenUpdater.Untrack(this);
        }

        internal float Eased(float t)
        {
            float s = overshoot;
            switch (ease)
            {
                case Ease.OutBack:
                    t -= 1;
                    return t * t * ((s + 1) * t + s) + 1;
                case Ease.InBack:
                    return t * t * ((s + 1) * t - s);
                default:
                    return t;
            }
        }
    }

    public abstract class Tweener : Tween
    {
        internal abstract void SwapStartAndEnd();
    }

    internal sealed class ValueTweener<T> : Tweener
    {
        private readonly UnityEngine.Object target;
        private readonly Func<T> getter;
        private readonly Action<T> setter;
        private readonly Func<T, T, float, T> lerp;
        private readonly float duration;
        private T start;
        private T end;

        internal ValueTweener(UnityEngine.Object target, Func<T> getter, Action<T> setter, Func<T, T, float, T> lerp, T end, float duration)
        {
            this.target = target;
            this.getter = getter;
            this.setter = setter;
            this.lerp = lerp;
            this.end = end;
            this.duration = duration;
            start = getter();
        }

        internal override float Duration => duration;

        internal override bool IsTargetGone => target == null;

        internal override void Goto(float time)
        {
            position = time;
            setter(lerp(start, end, duration > 0 ? Eased(time / duration) : 1));
        }

        internal override void SwapStartAndEnd()
        {
            (start, end) = (end, getter());
            setter(start);
        }
    }

    public class Sequence : Tween
    {
        private readonly List<Tween> members = new List<Tween>();

        internal override float Duration => members.Count == 0 ? 0 : members.Max(m => m.Duration);

        internal override bool IsTargetGone => members.Any(m => m.IsTargetGone);

        /// <summary>
        /// Every member starts with the sequence; the sequence then drives it.
        /// </summary>
        public Sequence Join(Tween tween)
        {
            tween.isNested = true;
            TweenUpdater.Untrack(tween);
            members.Add(tween);
            return this;
        }

        internal override void Goto(float time)
        {
            position = time;
            foreach (var member in members)
                member.Goto(Math.Min(time, member.Duration));
        }
    }

    public static class DOTween
    {
        public static Sequence Sequence() => new Sequence();
    }

    public static class TweenSettingsExtensions
    {
        /// <summary>
        /// The target's current value becomes the end, and the given end value is applied at once
        /// as the start.
        /// </summary>
        public static T From<T>(this T tween) where T : Tweener
        {
            tween.SwapStartAndEnd();
            return tween;
        }

        public static T SetEase<T>(this T tween, Ease ease) where T : Tween => tween.SetEase(ease, Tween.DefaultOvershoot);

        public static T SetEase<T>(this T tween, Ease ease, float overshoot) where T : Tween
        {
            tween.ease = ease;
            tween.overshoot = overshoot;
            return tween;
        }

        public static T SetAutoKill<T>(this T tween, bool autoKillOnCompletion) where T : Tween
        {
            tween.autoKill = autoKillOnCompletion;
            return tween;
        }

        public static T Pause<T>(this T tween) where T : Tween
        {
            tween.isPlaying = false;
            return tween;
        }

        public static T OnComplete<T>(this T tween, Action action) where T : Tween
        {
            tween.onComplete = action;
            return tween;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return new ValueTweener<float>(target, () => target.color.a, a =>
            {
                var color = target.color;
                color.a = a;
                target.color = color;
            }, (a, b, t) => a + (b - a) * t, endValue, duration);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return new ValueTweener<Vector3>(target, () => target.localScale, s => target.localScale = s, Vector3.Lerp, endValue, duration);
        }
    }

    /// <summary>
    /// The hidden object that moves the playing tweens once a frame, made on first use and kept
    /// across scene loads.
    /// </summary>
    internal sealed class TweenUpdater : MonoBehaviour
    {
        private static TweenUpdater instance;

        private readonly List<Tween> tweens = new List<Tween>();

        internal static void Track(Tween tween)
        {
            if (instance == null)
            {
                instance = new GameObject("[DOTween]").AddComponent<TweenUpdater>();
                DontDestroyOnLoad(instance.gameObject);
            }
            if (!instance.tweens.Contains(tween))
                instance.tweens.Add(tween);
        }

        internal static void Untrack(Tween tween)
        {
            if (instance != null)
                instance.tweens.Remove(tween);
        }

        private void Update()
        {
            foreach (var tween in tweens.ToArray())
            {
                if (tween.IsTargetGone)
                    tweens.Remove(tween);
                else
                    tween.Advance(Time.deltaTime);
            }
        }
    }
}
