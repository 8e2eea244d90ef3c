/*
 * Text style that assigns one TextMesh Pro colour gradient preset to the text element it styles.
 */
using UnityEngine;
using TMPro;

public class TextStyleSetGradient : TextStyleBase 
{
   [SerializeField]
   private TMP_ColorGradient _GradientStyle;

   public override void ApplyStyle(TMP_Text textElement)
   {
      textElement.colorGradientPreset = _GradientStyle;
   }
}
