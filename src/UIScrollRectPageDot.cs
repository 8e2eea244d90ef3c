/*
 * One page indicator: SetActive shows or hides it and SetValue sets the dot image's alpha on a
 * white colour.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIScrollRectPageDot : MonoBehaviour
{
    public Image background;

    public Image dot;

    public Button button;

    public void SetActive(bool value)
    {
        gameObject.SetActive(value);
    }

    public void SetValue(float value)
    {
        dot.color = new Color(1, 1, 1, value);
    }
}
