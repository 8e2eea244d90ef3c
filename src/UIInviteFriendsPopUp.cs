/*
 * Lets the player choose Facebook friends to invite. Opening resets the permission retry counter,
 * hides the no-friends label, subscribes to the invitable-friends event and requests the list. A
 * null or empty result starts a permission check. Without permission, the handler is added once
 * more, and only once per open. With permission, the no-friends state is shown. A non-empty list
 * fills the container, Update keeps the select-all checker and send button in step with the
 * checked items, and InviteFriends sends the ids of checked friends.
 */
using System.Collections.Generic;
using Assets.Scripts.Analytics;
using UnityEngine;
using UnityEngine.UI;

public class UIInviteFriendsPopUp : UIPopupWindow
{
    public UIFriendsContainer FriendsContainer;
    public GameObject SelectAllFlag;
    public Button ButtonObject;
    public GameObject NoFriendsLabel;
    public GameObject Checker;

    private bool AllSelected = true;

    private bool _isSubscridedForFb;
    private int _selectedFriendsCount;
    /// <summary>
    /// Counts handler re-additions after a failed permission check. Once it is above zero, further
    /// failures add nothing.
    /// </summary>
    private int _permissionRequestsCounter;

    protected override void CreateWindow()
    {
        base.CreateWindow();
        FriendsContainer.Init();
    }

    [ContextMenu("open window")]
    public override void OpenWindow()
    {
        base.OpenWindow();
        _permissionRequestsCounter = 0;
        NoFriendsLabel.SetActive(false);
        FacebookActions.OnFacebookInvitableFriendsReady += FacebookFriendsReady;
        _isSubscridedForFb = true;
        FacebookActions.FacebookGetInvitableFriends();
    }

    public override void CloseWindow()
    {
        base.CloseWindow();
        // Removes the handler only if this popup added it. Resetting the flag stops OnDestroy from
        // repeating the removal.
        if (FacebookActions.OnFacebookInvitableFriendsReady != null &&
            _isSubscridedForFb)
        {
            _isSubscridedForFb = false;
            FacebookActions.OnFacebookInvitableFriendsReady -= FacebookFriendsReady;
        }
    }

    public void Close()
    {
        CloseWindow();
    }

    void OnDestroy()
    {
        if (FacebookActions.OnFacebookInvitableFriendsReady != null &&
            _isSubscridedForFb)
        {
            _isSubscridedForFb = false;
            FacebookActions.OnFacebookInvitableFriendsReady -= FacebookFriendsReady;
        }
    }

    public void FacebookFriendsReady(List<FacebookActions.FriendInfo> list)
    {
        if (list == null)
        {
            // Without friends permission, the handler is added again so a later list reaches this
            // popup. With permission, a null list means there is no one to show.
            FacebookActions.CheckPermissions(canUseFriends =>
            {
                if (!canUseFriends)
                {
                    if (_permissionRequestsCounter > 0)
                    {
                        return;
                    }
                    _permissionRequestsCounter++;
                    FacebookActions.OnFacebookInvitableFriendsReady += FacebookFriendsReady;
                    _isSubscridedForFb = true;
                }
                else
                {
                    NoFriendsAction();
                }
            });
            return;
        }

        // An empty list follows the same permission path as a null list.
        if (list.Count == 0)
        {
            FacebookActions.CheckPermissions(canUseFriends =>
            {
                if (!canUseFriends)
                {
                    if (_permissionRequestsCounter > 0)
                    {
                        return;
                    }
                    _permissionRequestsCounter++;
                    FacebookActions.OnFacebookInvitableFriendsReady += FacebookFriendsReady;
                    _isSubscridedForFb = true;
                }
                else
                {
                    NoFriendsAction();
                }
            });
            return;
        }

        FriendsContainer.UpdateContainer(list);
    }

    public void InviteFriends()
    {
        List<string> lst = new List<string>();
        // Only checked items add their user id. The popup stays open after sending.
        FriendsContainer.Foreach(x => { if (x.Active) lst.Add(x.Origin.UserInfo.Id); });
        FacebookActions.InviteFriends(lst);
    }

    public void CheckAll()
    {
        foreach (var friend in FriendsContainer.GetAllItems())
        {
            friend.Value.Check(!AllSelected);
        }
    }

    private void NoFriendsAction()
    {
        NoFriendsLabel.SetActive(true);
        // Hiding the send button and the select-all flag leaves nothing to act on.
        ButtonObject.gameObject.SetActive(false);
        SelectAllFlag.SetActive(false);
    }

    public void Update()
    {
        // Because all starts true, an empty container shows the checker while the send button
        // stays disabled.
        var all = true;
        var enough = false;
        _selectedFriendsCount = 0;
        foreach (var friend in FriendsContainer.GetAllItems())
        {
            if (friend.Value.Active)
            {
                enough = true;
                _selectedFriendsCount++;
            }
            else if (all)
            {
                all = false;
            }
        }
        Checker.SetActive(all);
        AllSelected = all;
        ButtonObject.interactable = enough;
    }
}
