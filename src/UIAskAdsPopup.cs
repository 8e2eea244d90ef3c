/*
 * A yes/no prompt: the close button reports Denied and the continue button reports Accepted,
 * through the parameters passed to CloseWindow.
 */
using Assets.Scripts.Analytics;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UIAskAdsPopup : UIPopupWindow
{
	public TextMeshProUGUI context;

	public void OnCloseButtonAction()
	{
		CloseWindow(new PopupCallbackParameters
		{
			CallbackType = PopupCallbackType.Denied
		});
	}

	public void OnContinueButtonAction()
	{
		CloseWindow(new PopupCallbackParameters
		{
			CallbackType = PopupCallbackType.Accepted
		});
	}
}
