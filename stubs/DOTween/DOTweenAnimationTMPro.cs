// Stand-in for DOTween Pro's DOTweenAnimation Color and Fade tweens on TextMeshPro texts.
using TMPro;

namespace DG.Tweening
{
    public partial class DOTweenAnimation
    {
        partial void CreateTMProTween(ref Tween t)
        {
            TMP_Text text = FindTarget<TMP_Text>();
            if (text == null)
            {
                return;
            }
            t = animationType == Core.DOTweenAnimationType.Color ? (Tween)text.DOColor(endValueColor, duration) : text.DOFade(endValueFloat, duration);
        }
    }
}
