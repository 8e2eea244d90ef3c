/*
 * Generic popup whose title and button texts come from the caller; its accept button closes it
 * with an Accepted callback.
 */
using System;
using TMPro;

public class UISimplePopupWindow : UIPopupWindow
{
    public TMP_Text titleTextElement;
    public TMP_Text buttonTextElement;

    public void OpenPopup(Action<PopupCallbackParameters> callback, string titleText, string buttonText)
    {
        OpenPopup(callback);
        // The texts are set after the base OpenPopup call.
        titleTextElement.text = titleText;
        buttonTextElement.text = buttonText;
    }

    public void OnAcceptButtonClick()
    {
        CloseWindow(new PopupCallbackParameters
        {
                CallbackType = PopupCallbackType.Accepted
        });
    }
}
