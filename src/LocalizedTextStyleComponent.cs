/*
 * Reapplies the inherited text style whenever the component is enabled and whenever the language
 * changes, so a language's font and atlas reach text that was already on screen.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LocalizedTextStyleComponent : TextStyleComponent, ILocalize
{
    public void OnLanguageSwitch()
    {
        ApplyStyle();
    }

    private void OnEnable()
    {
        ApplyStyle();
    }
}
