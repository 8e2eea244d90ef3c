/*
 * Sets the sibling TMP text to the localized string for textKey whenever the object is enabled or
 * the language switches.
 */
using UnityEngine;
using TMPro;

[RequireComponent(typeof(TMP_Text))]
public class TMPLocalize : MonoBehaviour, ILocalize
{
    public string sheetTitle;
	public string textKey;

	public void OnLanguageSwitch()
	{
		UpdateLocalizedText();
	}

	void OnEnable()
	{
		UpdateLocalizedText();
	}

	void UpdateLocalizedText()
	{
        var textField = GetComponent<TMP_Text>();
		// An empty or null sheetTitle falls back to the Common sheet.
		textField.text = Language.Get(textKey, !string.IsNullOrEmpty(sheetTitle) ? sheetTitle : "Common");
	}
}
