/*
 * Scales a transform uniformly with DOTween. Hiding goes to fromScale and showing goes to toScale,
 * using the same Default, Force and Immediate modes as the move animation. Unlike the move
 * animation, a new call does not kill a tween that is still running.
 */
using DG.Tweening;
using UnityEngine;

public class UITweenScaleAnimation : UIElementBaseAnimation
{
    public float duration;
    
    public float toScale;
    public float fromScale;
    public bool useSnapping;

    private Tween _lastTween;

    public bool isElementShown = true;
    
    /// <summary>
    /// Overrides a serialized value: if the element starts shown with fromScale 0.2, showing tweens
    /// to 1 and hiding tweens to 0.2.
    /// </summary>
    private void Awake()
    {
        if (isElementShown)
        {
            toScale = 1;
        }
        else
        {
            fromScale = 0;
        }
    }

    public override void HideElement(UIAnimationMode mode = UIAnimationMode.Default)
    {

        switch (mode)
        {
            case UIAnimationMode.Default:
                _lastTween = TargetElement.DOScale(fromScale, duration);
                break;
            case UIAnimationMode.Force:
                // Force jumps to the shown scale first, so the hide always runs from toScale down
                // to fromScale.
                TargetElement.localScale = new Vector3(toScale, toScale);
                _lastTween = TargetElement.DOScale(fromScale, duration);
                break;
            case UIAnimationMode.Immediate:
                // The two-argument Vector3 constructor sets z to 0.
                TargetElement.localScale = new Vector3(fromScale, fromScale);
                break;
        }

        isElementShown = false;
    }

    public override void ShowElement(UIAnimationMode mode = UIAnimationMode.Default)
    {
        switch (mode)
        {
            case UIAnimationMode.Default:
                _lastTween = TargetElement.DOScale(toScale, duration);
                break;
            case UIAnimationMode.Force:
                TargetElement.localScale = new Vector3(fromScale, fromScale);
                _lastTween = TargetElement.DOScale(toScale, duration);
                break;
            case UIAnimationMode.Immediate:
                TargetElement.localScale = new Vector3(toScale, toScale);
                break;
        }

        // Set in every mode; Toggle reads this flag to choose the direction.
        isElementShown = true;
    }

    public void Toggle()
    {
        if (isElementShown)
        {
            HideElement(UIAnimationMode.Default);
        }
        else
        {
            ShowElement(UIAnimationMode.Default);
        }
    }

    public override bool IsAnimationPlaying()
    {
        return _lastTween != null && _lastTween.IsPlaying();
    }

    public Tween GetLastTween()
    {
        return _lastTween;
    }
    [ContextMenu("go scale from anim")]
	public void goFromPosition()
	{
		transform.localScale = new Vector3(fromScale, fromScale);
	}
}
