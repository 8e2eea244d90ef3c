/*
 * Lets the player choose between the local save and the server save. Each choice fills the
 * confirmation popup with that side's coins and level text and opens it. Confirming there calls
 * SelectCallBack with true for the local save or false for the server save, then closes both
 * popups.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

public class UISavesResolver : UIPopupWindow
{
    public TMP_Text currentLevelText;
    public TMP_Text currentCoinsText;
    
    public TMP_Text serverLevelText;
    public TMP_Text serverCoinsText;

    /// <summary>
    /// Must be set before a choice is confirmed, because the confirm listeners call it without a
    /// null check.
    /// </summary>
    public Action<bool> SelectCallBack;

    public UIAskForSavesResolvePopup askForSavesResolvePopup;

    public void SelectCurrentGame()
    {
        UnityAction closeWin = () =>
        {
            SelectCallBack(true);
            askForSavesResolvePopup.CloseWindow();
            CloseWindow();
        };
        askForSavesResolvePopup.selectButton.onClick.AddListener(closeWin);
        askForSavesResolvePopup.ActivateSavePanelLocal(true, currentCoinsText.text, currentLevelText.text);
        askForSavesResolvePopup.OpenWindow();
    }

    public void SelectServerSaves()
    {
        UnityAction closeWin = () =>
        {
            SelectCallBack(false);
            askForSavesResolvePopup.CloseWindow();
            CloseWindow();
        };
        askForSavesResolvePopup.selectButton.onClick.AddListener(closeWin);
        askForSavesResolvePopup.ActivateSavePanelServer(true, serverCoinsText.text, serverLevelText.text);
        askForSavesResolvePopup.OpenWindow();
    }

    public override void OpenWindow()
    {
        base.OpenWindow();
    }
    public override void CloseWindow()
    {
        base.CloseWindow();
    }
}
