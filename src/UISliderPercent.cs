/*
 * Shows a slider's normalized value as a whole percentage, so 0.456 displays as 46%.
 */
using UnityEngine;
using TMPro;

public class UISliderPercent : MonoBehaviour
{
    public TMP_Text textElement;

	public void SetValue(UnityEngine.UI.Slider slider)
    {
        textElement.SetText(slider.normalizedValue.ToString("P0"));
    }
}
