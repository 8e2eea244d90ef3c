/*
 * Holds the image, title and counter fields of one match-3 level task entry.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UIMatch3TaskElement : MonoBehaviour
{
    public Image TaskImage;
    public TMP_Text TaskTitle;
    public TMP_Text TaskCounter;

    public void SetTask(string imageName, string title)
    {

    }
}
