/*
 * Plays a dialog's open and close tweens with DOTween and reports their ends through the callbacks
 * given to SetupAnimations, which must run before PlayOpen or PlayClose. The open sequence is
 * built once and replayed, while each close builds a new sequence sized to how far the open one
 * got.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;

public class DialogAnimation : MonoBehaviour
{
    public Transform DialogTransform;
    public Image BackgroundImage;

    protected Tweener alphaTween;
    protected Tweener scaleTween;
    protected Sequence openAnimation;

    protected Action onEndOpenAnimation;
    protected Action onEndCloseAnimation;

    public virtual void SetupAnimations(Action onEndOpenAnimation, Action onEndCloseAnimation)
    {
        this.onEndOpenAnimation = onEndOpenAnimation;
        this.onEndCloseAnimation = onEndCloseAnimation;

        // From() makes these run from transparent and zero scale to the prefab's values;
        // SetAutoKill(false) keeps them reusable across opens.
        alphaTween = BackgroundImage.DOFade(0, 0.15f)
            .From()
            .SetEase(Ease.Linear)
            .SetAutoKill(false);

        scaleTween = DialogTransform.DOScale(Vector3.zero, 0.35f)
            .From()
            .SetEase(Ease.OutBack, 3)
            .SetAutoKill(false);

        openAnimation = DOTween.Sequence()
            .Join(alphaTween)
            .Join(scaleTween)
            .SetAutoKill(false)
            .Pause()
            .OnComplete(OnEndOpenAnimation);

    }

    public virtual void PlayOpen(bool isInstant = false)
    {
        openAnimation.Restart(true);

        if (isInstant)
            openAnimation.Complete();
    }

    public virtual void PlayClose(bool isInstant = false)
    {
        openAnimation.Pause();

        // Durations follow the open tweens' elapsed time: after a full open, the fade takes 0.15 ×
        // 0.5 = 0.075 s and the shrink 0.35 × 0.25 = 0.0875 s.
        var closeAnimation = DOTween.Sequence()
            .Join(
                BackgroundImage
                    .DOFade(0, alphaTween.Elapsed(true) * 0.5f)
                    .SetEase(Ease.Linear)
            )
            .Join(
                DialogTransform
                    .DOScale(Vector3.zero, scaleTween.Elapsed(true) * 0.25f)
                    .SetEase(Ease.InBack)
            )
            .OnComplete(OnEndCloseAnimation);

        // Complete jumps to the end and runs OnComplete, so the close callback fires at once.
        if (isInstant)
            closeAnimation.Complete();
    }

    private void OnEndOpenAnimation()
    {
        onEndOpenAnimation?.Invoke();
    }

    private void OnEndCloseAnimation()
    {
        onEndCloseAnimation?.Invoke();
    }
}
