// Stand-in for DOTween Pro's DOTweenAnimation Color and Fade tweens on SpriteRenderers.
using UnityEngine;

namespace DG.Tweening
{
    public partial class DOTweenAnimation
    {
        partial void CreateSpriteTween(ref Tween t)
        {
            SpriteRenderer sprite = FindTarget<SpriteRenderer>();
            if (sprite == null)
            {
                return;
            }
            if (animationType == Core.DOTweenAnimationType.Color)
            {
                t = sprite.DOColor(endValueColor, duration);
            }
            else
            {
                t = DOTween.ToAlpha(() => sprite.color, x => sprite.color = x, endValueFloat, duration);
            }
        }
    }
}
