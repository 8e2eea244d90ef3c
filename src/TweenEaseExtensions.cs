using UnityEngine;
using DG.Tweening;

/// <summary>
/// The project's SetEase(ease, curve) (TweenerTransitions): the curve is used when the ease is
/// INTERNAL_Custom, the ease otherwise.
/// </summary>
public static class TweenEaseExtensions
{
    public static T SetEase<T>(this T t, Ease ease, AnimationCurve curve) where T : Tween
    {
        return ease == Ease.INTERNAL_Custom ? t.SetEase(curve) : t.SetEase(ease);
    }
}
