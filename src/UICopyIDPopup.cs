/*
 * Shows the player's current id in localised text, then closes itself after timeToClose seconds
 * through a coroutine started on open.
 */
using System.Collections;
using TMPro;
using UnityEngine;

public class UICopyIDPopup : UIPopupWindow
{
    public TMP_Text text;
    public float timeToClose;

    public override void OpenWindow()
    {
        base.OpenWindow();
        text.text = string.Format(Language.Get("GetFacebookId", "Facebook"), GameServer.Instance.GetActualId);
        StartCoroutine(CloseWindowInTime());
    }

    public IEnumerator CloseWindowInTime()
    {
        yield return new WaitForSeconds(timeToClose);
        CloseWindow();
    }
}
