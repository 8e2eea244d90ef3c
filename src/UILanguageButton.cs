/*
 * Holds the button, icon, label and toggle of a language entry; no behavior is defined here.
 */
using UnityEngine;
using UnityEngine.UI;

public class UILanguageButton : MonoBehaviour
{
    public Button button;
    public Image icon;
    public TMPro.TMP_Text text;
    public Toggle toggle;
}
