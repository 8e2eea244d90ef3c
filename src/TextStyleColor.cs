/*
 * Style that sets the text element's vertex color.
 */
using TMPro;

public class TextStyleColor : TextStyleBase
{
	public UnityEngine.Color color;

	public override void ApplyStyle(TMP_Text textElement)
	{
		textElement.color = color;
	}
}
