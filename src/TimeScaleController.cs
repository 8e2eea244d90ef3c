/*
 * Ties a slider to Time.timeScale while the component is enabled, and the reset puts both back to
 * normal speed.
 */
using UnityEngine;
using UnityEngine.UI;

public class TimeScaleController : MonoBehaviour
{
    public Slider timeScaleSlider;

    private void OnEnable()
    {
        timeScaleSlider.onValueChanged.AddListener((x) => SetTimeScale(x));
    }

    private void OnDisable()
    {
        timeScaleSlider.onValueChanged.RemoveAllListeners();
    }

    public void SetTimeScale(float value)
    {
        Time.timeScale = value;
    }

    public void SetDefaultTimeScale()
    {
        Time.timeScale = 1;
        // While the component is enabled, this also raises onValueChanged, which sets the same
        // scale again.
        timeScaleSlider.value = 1;
    }
}
