/*
 * Style that sets bold, italic and other TMP font-style flags.
 */
using TMPro;
using UnityEngine;

[CreateAssetMenu(menuName = "Text Styles/Font Style")]
public class TextStyleFontStyle : TextStyleBase
{
	public FontStyles style;

	public override void ApplyStyle(TMP_Text textElement)
	{
		textElement.fontStyle = style;
	}
}
