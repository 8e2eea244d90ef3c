/*
 * A window that answers its opener. OpenPopup keeps the caller's callback and opens the window;
 * CloseWindow(parameters) closes it and then hands the parameters to that callback once. A plain
 * CloseWindow calls nothing back, so popups that report through _callback themselves call it
 * before closing. Escape closes the popup with Denied.
 */
using System;

public class UIPopupWindow : UIBaseWindow
{
	protected Action<PopupCallbackParameters> _callback;

	public virtual void OpenPopup(Action<PopupCallbackParameters> callback = null)
	{
		_callback = callback;
		OpenWindow();
	}

	/// <summary>
	/// The window closes first (an override of CloseWindow may answer through _callback itself, and
	/// clears it when it must not be called again); the callback left is then taken, cleared and
	/// called, so it may open other windows on top.
	/// </summary>
	public virtual void CloseWindow(PopupCallbackParameters parameters)
	{
		CloseWindow();
		Action<PopupCallbackParameters> callback = _callback;
		_callback = null;
		if (callback != null)
		{
			callback(parameters);
		}
	}

	public override void TryCloseWindowByEscapeButton()
	{
		CloseWindow(new PopupCallbackParameters
		{
			CallbackType = PopupCallbackType.Denied
		});
	}
}
