/*
 * Asks the player to pick between a local save and a server save. The caller fills in and shows
 * each panel with its coin and level text, and attaches its own handler to selectButton. Closing
 * clears those listeners and hides and blanks both panels, so the next use starts empty.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIAskForSavesResolvePopup : UIPopupWindow
{
	public TMP_Text askedQuestion;

	public Button selectButton;

	public GameObject SavePanelServer;

	public GameObject SavePanelLocal;

	[Header("Local save data")]
	public TMP_Text localLevelText;

	public TMP_Text localCoinsText;

	[Header("Server save data")]
	public TMP_Text serverLevelText;

	public TMP_Text serverCoinsText;

	/// <summary>
	/// The text defaults are empty strings, so a call that only hides the panel also clears its
	/// text.
	/// </summary>
	public void ActivateSavePanelServer(bool state, string coinsText = "", string levelText = "")
	{
		SavePanelServer.SetActive(state);
		serverCoinsText.text = coinsText;
		serverLevelText.text = levelText;
	}

	public void ActivateSavePanelLocal(bool state, string coinsText = "", string levelText = "")
	{
		SavePanelLocal.SetActive(state);
		localCoinsText.text = coinsText;
		localLevelText.text = levelText;
	}

	[ContextMenu("OpenWindow")]
	public override void OpenWindow()
	{
		base.OpenWindow();
	}

	public override void CloseWindow()
	{
		base.CloseWindow();
		// Listeners are removed after the base close, so the next caller's handler is not stacked
		// on top of old ones.
		selectButton.onClick.RemoveAllListeners();
		ActivateSavePanelLocal(state: false);
		ActivateSavePanelServer(state: false);
	}
}
