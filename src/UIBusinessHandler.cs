/*
 * Shows the business entry only while the build manager is available, tracking its change event
 * from Start. Clicking opens the business window with this placement when online, or else the
 * lost-connection popup.
 */
using UnityEngine;

public class UIBusinessHandler : MonoBehaviour
{
	public string placement;

	private void OnChangeBusinessAvailable(bool value)
	{
		gameObject.SetActive(value);
	}

	public void OpenBusinessWindow()
	{
		if(GameServer.Instance.IsOnline())
		{
			var window = UIMainController.Instance.GetWindow<UIBusinessWindow>("Business");
			window.placement = placement;
			window.OpenWindow();
		}
		else
		{
			var popup = UIMainController.Instance.GetWindow<UILostConnectionPopup>("LostConnection");
			popup.OpenPopupCheckConnection((x) => { });
		}
	}

	private void Start()
	{
		MonoSingleton<GameController>.Instance.BuildManager.OnChangeAvailable += OnChangeBusinessAvailable;
		// Applies the current value at once, since the event only reports later changes.
		OnChangeBusinessAvailable(MonoSingleton<GameController>.Instance.BuildManager.available);
	}
}
