/*
 * Drives a Slider on the same GameObject and can tween it from an old value to a new one.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UIProgressBar : MonoBehaviour
{
    private Slider _slider;
    
    private void Awake()
    {
        _slider = GetComponent<Slider>();
    }

    public void SetData(float maxValue, float needValue, float oldValue, bool needAnimation)
    {
        _slider.maxValue = maxValue;

        // A floor of one twentieth of the max keeps the bar visibly filled. With a max of 100, an
        // old value of 0 shows as 5 and a value of 140 shows as 100.
        float smallArtificial = maxValue / 20f;

        float oldValueFixed = oldValue;
        float needValueFixed = needValue;
        oldValueFixed = Mathf.Clamp(oldValueFixed, smallArtificial, maxValue);
        needValueFixed = Mathf.Clamp(needValueFixed, smallArtificial, maxValue);

        if (needAnimation)
        {
            _slider.value = oldValueFixed;
            // The bar holds at the old value for 2 seconds, then slides to the target over 0.6
            // seconds.
            _slider.DOValue(needValueFixed, 0.6f).SetDelay(2.0f);
        }
        else
        {
            _slider.value = needValueFixed;
        }
    }
}
