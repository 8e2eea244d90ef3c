/*
 * Popup whose Invite action asks FacebookActions to open friend invites and then closes. Opening
 * and closing only call the base class.
 */
using UnityEngine;

public class UIInvitePopup : UIPopupWindow
{
    public override void OpenWindow()
    {
        base.OpenWindow();
    }

    public override void CloseWindow()
    {
        base.CloseWindow();
    }

    #region Actions
    
    public void Invite()
    {
        FacebookActions.TryOpenInviteFriends();
        CloseWindow();
    }
    #endregion
}
