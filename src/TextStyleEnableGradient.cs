/*
 * Style that turns the TMP vertex gradient on or off.
 */
using TMPro;
using UnityEngine;

public class TextStyleEnableGradient : TextStyleBase
{
    [SerializeField]
    private bool _value;
    
    public override void ApplyStyle(TMP_Text textElement)
    {
        textElement.enableVertexGradient = _value;
    }
}
