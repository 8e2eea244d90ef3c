// Stand-in for DOTween Pro's DOTweenAnimation Color and Fade tweens on UnityEngine.UI images and CanvasGroups.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public partial class DOTweenAnimation
    {
        partial void CreateUITween(ref Tween t)
        {
            Image image = FindTarget<Image>();
            if (image != null)
            {
                t = animationType == Core.DOTweenAnimationType.Color ? (Tween)image.DOColor(endValueColor, duration) : image.DOFade(endValueFloat, duration);
                return;
            }
            CanvasGroup group = FindTarget<CanvasGroup>();
            if (group != null && animationType == Core.DOTweenAnimationType.Fade)
            {
                t = group.DOFade(endValueFloat, duration);
            }
        }
    }
}
