/*
 * Prompts for an app update. OpenWindow picks the buttons and text from updateType: a soft update
 * offers a skip button, while a hard update replaces it with an exit button. The update button
 * opens the store link, exit quits the app and skip closes the popup as Accepted.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UIUpdatePopup : UIPopupWindow
{
    public TMP_Text updateText;

    public Button skipButton;
    public Button exitButton;
    /// <summary>
    /// Must be set before OpenWindow, which reads it once to choose the buttons and text.
    /// </summary>
    public UpdateType updateType = UpdateType.SoftUpdate;

    public override void OpenWindow()
    {
        base.OpenWindow();

        switch (updateType)
        {
            case UpdateType.SoftUpdate:
                skipButton.gameObject.SetActive(true);
                exitButton.gameObject.SetActive(false);
                updateText.text = Language.Get("ForcedUpdatePopup.Text", "Common");
                break;
            case UpdateType.HardUpdate:
                skipButton.gameObject.SetActive(false);
                exitButton.gameObject.SetActive(true);
                updateText.text = Language.Get("ForcedUpdatePopup.CriticalText", "Common");
                break;
        }
    }

    public void UpdateButtonAction()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.game");
    }

    public void ExitButtonAction()
    {
        // Application.Quit has no effect when running in the Unity editor.
        Application.Quit();
    }

    public void SkipButtonAction()
    {
        CloseWindow(new PopupCallbackParameters
        {
                CallbackType = PopupCallbackType.Accepted
        });
    }

    public enum UpdateType
    {
        SoftUpdate,
        HardUpdate
    }
}
