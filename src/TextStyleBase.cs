/*
 * Base for style assets that each set one aspect of a TMP text element.
 */
using UnityEngine;
using TMPro;


public abstract class TextStyleBase : ScriptableObject
{
    public abstract void ApplyStyle(TMP_Text textElement);
}
