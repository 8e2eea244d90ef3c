/*
 * Style that sets the font size in whole points.
 */
using TMPro;

public class TextStyleFontSize : TextStyleBase
{
	public int fontSize;

	public override void ApplyStyle(TMP_Text textElement)
	{
		textElement.fontSize = fontSize;
	}
}
