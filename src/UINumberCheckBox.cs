/*
 * Holds a check image with enabled and disabled sprites and a number label with enabled and
 * disabled colors; no behavior is defined here.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UINumberCheckBox : MonoBehaviour
{
    public Image check;
    public Sprite checkDisable;
    public Sprite checkEnable;
    public TMP_Text number;
    public Color numberDisable;
    public Color numberEnable;
}
