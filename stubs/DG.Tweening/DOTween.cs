// Stand-in for DOTween. (Declared; the dialogs work fills it.)
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public enum Ease
    {
        Linear,
        OutBack,
        InBack
    }

    public abstract class Tween
    {
        public float Elapsed(bool includeLoops = true) => throw new NotImplementedException();
        public void Restart(bool includeDelay = true, float changeDelayTo = -1) => throw new NotImplementedException();
        public void Complete() => throw new NotImplementedException();
    }

    public class Tweener : Tween
    {
    }

    public class Sequence : Tween
    {
        public Sequence Join(Tween tween) => throw new NotImplementedException();
    }

    public static class DOTween
    {
        public static Sequence Sequence() => throw new NotImplementedException();
    }

    public static class TweenSettingsExtensions
    {
        public static T From<T>(this T tween) where T : Tweener => throw new NotImplementedException();
        public static T SetEase<T>(this T tween, Ease ease) where T : Tween => throw new NotImplementedException();
        public static T SetEase<T>(this T tween, Ease ease, float overshoot) where T : Tween => throw new NotImplementedException();
        public static T SetAutoKill<T>(this T tween, bool autoKillOnCompletion) where T : Tween => throw new NotImplementedException();
        public static T Pause<T>(this T tween) where T : Tween => throw new NotImplementedException();
        public static T OnComplete<T>(this T tween, Action action) where T : Tween => throw new NotImplementedException();
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOFade(this Graphic target, float endValue, float duration) => throw new NotImplementedException();
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) => throw new NotImplementedException();
    }
}
