/*
 * Applies a text style either to this object's TMP_Text or to every TMP_Text beneath it. It runs
 * each time the object is enabled, and also in Awake when applyOnAwake is set.
 */
using TMPro;
using UnityEngine;

public class TextStyleComponent : MonoBehaviour
{
    public bool applyOnAwake;

    public bool applyToChilds;

    public string styleName;

    public TextStyleBase textStyle;

    private TextStyleBase _cachedStyle;

    private void Awake()
    {
        if (applyOnAwake)
        {
            ApplyStyle();
        }
    }

    private void OnEnable()
    {
        ApplyStyle();
    }
    
    [ContextMenu("Apply Style")]
    public void ApplyStyle()
    {
        // An assigned textStyle takes priority; otherwise the style named by styleName is loaded
        // from TextStyles/StylesTemplates.
        _cachedStyle = textStyle ?? ResourceManager.GetResource<TextStyleBase>("TextStyles/StylesTemplates", styleName);

        if (applyToChilds)
        {
            // Includes this object's own text and skips inactive children.
            TMP_Text[] allText = GetComponentsInChildren<TMP_Text>();
            for (int i = 0; _cachedStyle != null && i < allText.Length;i++)
            {
                _cachedStyle.ApplyStyle(allText[i]);
            }
        }
        else
        {
            TMP_Text tmpText = GetComponent<TMP_Text>();
            if (tmpText != null && _cachedStyle != null)
            {
                _cachedStyle.ApplyStyle(tmpText);
            }
        }
    }

}
