/*
 * Accept/decline popup that reports the choice to the callback stored by OpenBuildingShopWindow
 * and to OnChoise subscribers, then closes itself.
 */
using System;

public class UICustomizeBuildingShopWindow : UIBaseWindow
{
	private Action<PopupCallbackType> m_Callback;

	public event Action<PopupCallbackType> OnChoise;

	public void OpenBuildingShopWindow(Action<PopupCallbackType> callback)
	{
		// This only stores the callback. The callback stays set after the window closes, so it is
		// reused until it is replaced.
		m_Callback = callback;
	}

	public void OnAcceptButtonClick()
	{
		EventHelper.SafeCall(m_Callback, PopupCallbackType.Accepted);
		EventHelper.SafeCall(this.OnChoise, PopupCallbackType.Accepted);
		CloseWindow();
	}

	public void OnDeclineButtonClick()
	{
		EventHelper.SafeCall(m_Callback, PopupCallbackType.Denied);
		EventHelper.SafeCall(this.OnChoise, PopupCallbackType.Denied);
		CloseWindow();
	}
}
