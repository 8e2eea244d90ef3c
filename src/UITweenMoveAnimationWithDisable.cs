/*
 * Move animation that also deactivates its object while hidden. Hiding turns the object off at
 * once in Immediate mode or when no tween exists, and otherwise when the hide tween completes.
 * Showing turns the object on before the tween starts.
 */
using DG.Tweening;
using UnityEngine;

public class UITweenMoveAnimationWithDisable : UITweenMoveAnimation
{
    protected override void Awake()
    {
        base.Awake();
        gameObject.SetActive(isElementShown);
    }

    public override void HideElement(UIAnimationMode mode = UIAnimationMode.Default)
    {
        base.HideElement(mode);

        var lastTween = GetLastTween();
        if (mode == UIAnimationMode.Immediate || lastTween == null)
        {
            gameObject.SetActive(false);
            return;
        }
        
        lastTween.OnComplete(() =>
        {
            gameObject.SetActive(false);
        });
    }

    public override void ShowElement(UIAnimationMode mode = UIAnimationMode.Default)
    {
        gameObject.SetActive(true);
        base.ShowElement(mode);
    }
}
