/*
 * Window whose invite button tries to open the Facebook friend invite and then closes; its close
 * button only closes it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class UIInviteFriendsWindow : UIBaseWindow
{
    public void InviteFriendsButtonAction()
    {
        FacebookActions.TryOpenInviteFriends();
        CloseWindow();
    }

    public void ButtonCloseAction()
    {
        CloseWindow();
    }
}
