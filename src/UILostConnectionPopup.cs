/*
 * Connection and error popup variants, each opening the base simple popup with a localized message
 * and button label from the Common table and passing the caller's callback through. The
 * check-connection and first-load cases use a try-again button, while the Facebook,
 * purchase-initialization and generic error cases use an OK button.
 */
using UnityEngine;

public class UILostConnectionPopup : UISimplePopupWindow {

	public void OpenPopupCheckConnection(System.Action<PopupCallbackParameters> callback)
	{
		OpenPopup(callback, Language.Get("LostConnectionPopup.CheckConnection", "Common"), Language.Get("LostConnectionPopup.TryAgain", "Common"));
	}

	public void OpenPopupFirstLoad(System.Action<PopupCallbackParameters> callback)
	{
		OpenPopup(callback, Language.Get("LostConnectionPopup.FirstLoad", "Common"), Language.Get("LostConnectionPopup.TryAgain", "Common"));
	}

	public void OpenPopupCheckConnectionFB(System.Action<PopupCallbackParameters> callback)
	{
		OpenPopup(callback, Language.Get("LostConnectionPopup.CheckConnectionFB", "Common"), Language.Get("LostConnectionPopup.OK", "Common"));
	}

    public void OpenPopupWaitForIAPInitialized(System.Action<PopupCallbackParameters> callback)
    {
        OpenPopup(callback, Language.Get("LostConnectionPopup.IAPInitFailed", "Common"), Language.Get("LostConnectionPopup.OK", "Common"));
    }

    public void OpenPopupSomethingWentWrong(System.Action<PopupCallbackParameters> callback)
    {
        OpenPopup(callback, Language.Get("LostConnectionPopup.SomethingWentWrong", "Common"), Language.Get("LostConnectionPopup.OK", "Common"));
    }
}
