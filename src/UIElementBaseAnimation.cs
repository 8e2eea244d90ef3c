/*
 * Base class for UI element animations: subclasses show and hide TargetElement in a given mode and
 * report whether an animation is running.
 */
using UnityEngine;

public abstract class UIElementBaseAnimation : MonoBehaviour
{
    public RectTransform TargetElement;

    public abstract void ShowElement(UIAnimationMode mode = UIAnimationMode.Default);

    public abstract void HideElement(UIAnimationMode mode = UIAnimationMode.Default);

    public abstract bool IsAnimationPlaying();
}
