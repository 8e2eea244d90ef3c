/// <summary>
/// A yes/no prompt that closes with Denied from the close button or Accepted from continue.
/// </summary>
public class UIAskForMoveBusinessPopup : UIPopupWindow
{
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
