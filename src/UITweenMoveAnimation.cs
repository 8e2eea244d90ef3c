/*
 * Slides a RectTransform with DOTween between a shown anchored position (fromPosition) and a
 * hidden one (toPosition). Awake stores the current anchored position as the end that matches the
 * starting state. Each hide or show first kills a running tween. The mode chooses between tweening
 * from the current spot, jumping to the opposite end before tweening, and snapping straight to the
 * target. isElementShown tracks the last requested state for Toggle.
 */
using DG.Tweening;
using UnityEngine;

public class UITweenMoveAnimation : UIElementBaseAnimation
{
    public float duration;
    
    public Vector2 fromPosition;
    public Vector2 toPosition;
    public bool useSnapping;

    private Tween _lastTween;

    public bool isElementShown = true;
    
    protected virtual void Awake()
    {
        if (isElementShown)
        {
            fromPosition = TargetElement.anchoredPosition;
        }
        else
        {
            toPosition = TargetElement.anchoredPosition;
        }
    }

    public override void HideElement(UIAnimationMode mode = UIAnimationMode.Default)
    {
        StopLastTween();
        switch (mode)
        {
            case UIAnimationMode.Default:
                _lastTween = TargetElement.DOAnchorPos(toPosition, duration, useSnapping);
                break;
            // Force restarts the slide from the shown end, even when the element is partway or
            // already hidden.
            case UIAnimationMode.Force:
                TargetElement.anchoredPosition = fromPosition;
                _lastTween = TargetElement.DOAnchorPos(toPosition, duration, useSnapping);
                break;
            // Immediate starts no tween, so _lastTween keeps the previous one.
            case UIAnimationMode.Immediate:
                TargetElement.anchoredPosition = toPosition;
                break;
        }

        // Set in every mode, so Toggle reverses the last request rather than the position where a
        // tween ended.
        isElementShown = false;
    }

    public override void ShowElement(UIAnimationMode mode = UIAnimationMode.Default)
    {
        StopLastTween();
        switch (mode)
        {
            case UIAnimationMode.Default:
                _lastTween = TargetElement.DOAnchorPos(fromPosition, duration, useSnapping);
                break;
            case UIAnimationMode.Force:
                TargetElement.anchoredPosition = toPosition;
                _lastTween = TargetElement.DOAnchorPos(fromPosition, duration, useSnapping);
                break;
            case UIAnimationMode.Immediate:
                TargetElement.anchoredPosition = fromPosition;
                break;
        }

        isElementShown = true;
    }

    public void Toggle()
    {
        if (isElementShown)
        {
            HideElement();
        }
        else
        {
            ShowElement();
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
	[ContextMenu("go position from anim")]
	public void goFromPosition()
	{
		transform.position = toPosition;
	}
    
    /// <summary>
    /// Only a playing tween is killed; a finished one is left as it is.
    /// </summary>
    private void StopLastTween()
    {
        if (IsAnimationPlaying())
        {
            _lastTween.Kill();
        }
    }
}
