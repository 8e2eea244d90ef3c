/*
 * Push-notification opt-in popup. NotifyMe enables notifications and closes, and every close runs
 * the action set by SetModel.
 */
using System;
using UnityEngine;

public class UINotificationPopup : UIPopupWindow
{
    private Action _onCloseAction;

    public override void CloseWindow()
    {
        base.CloseWindow();
        EventHelper.SafeCall(_onCloseAction);
    }

    public void NotifyMe()
    {
        MonoSingleton<GameController>.Instance.EnablePushNotifications();
        CloseWindow();
    }

    public void SetModel(Action onCloseAction)
    {
        this._onCloseAction = onCloseAction;
    }
}
