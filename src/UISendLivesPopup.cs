/*
 * Shows the Facebook friend list for sending lives. Opening subscribes to the friends-ready event,
 * shows only the wait block and requests the list. The handler then shows the lost-connection
 * block for a null list, the empty block for an empty list, or the buttons and the filled list.
 * Update recomputes the select-all flag and the send button state every frame, CheckAll uses that
 * state to toggle every friend, and SendLives sends to the checked friends. A subscription flag
 * guards the handler's removal on close and on destroy.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UISendLivesPopup : UIPopupWindow
{
    public UIFriendsContainer FriendsContainer;
    public GameObject SelectAllFlag;
    public Button ButtonObject;

    public UICanvasGroupAlpha _list;
    public UICanvasGroupAlpha _lostConnectionBlock;
    public UICanvasGroupAlpha _listEmptyBlock;
    public GameObject _waitBlock;
    public UICanvasGroupAlpha _buttons;

    /// <summary>
    /// Update writes this every frame; CheckAll reads it to decide whether to check or uncheck
    /// everyone.
    /// </summary>
    private bool AllSelected = true;

    private bool _isSubscridedForFb = false;

    protected override void CreateWindow()
    {
        base.CreateWindow();
        // FriendsContainer is set up once, when the window is created, not on each opening.
        FriendsContainer.Init();
    }

    public override void OpenWindow()
    {
        base.OpenWindow();
        FacebookActions.OnFacebookFriendsReady += FacebookFriendsReady;
        _isSubscridedForFb = true;
        _lostConnectionBlock.gameObject.SetActive(false);
        // Every result block stays hidden until FacebookFriendsReady decides which one to show.
        _waitBlock.SetActive(true);
        _buttons.gameObject.SetActive(false);
        _list.gameObject.SetActive(false);
        _listEmptyBlock.gameObject.SetActive(false);
        FacebookActions.FacebookGetFriendsList();
    }

    public void Close()
    {
        CloseWindow();
        var invitePopup = UIMainController.Instance.GetWindow<UIInvitePopup>("InvitePopup");
        // Closing through this method always opens the invite popup next, with a callback that
        // does nothing.
        invitePopup.OpenPopup(x => { });
    }

    public override void CloseWindow()
    {
        base.CloseWindow();
        // The flag stops the handler from being removed a second time when both CloseWindow and
        // OnDestroy run.
        if (FacebookActions.OnFacebookFriendsReady != null && _isSubscridedForFb)
        {
            _isSubscridedForFb = false;
            FacebookActions.OnFacebookFriendsReady -= FacebookFriendsReady;
        }
    }

    private void OnDestroy()
    {
        if (FacebookActions.OnFacebookFriendsReady != null && _isSubscridedForFb)
        {
            _isSubscridedForFb = false;
            FacebookActions.OnFacebookFriendsReady -= FacebookFriendsReady;
        }
    }

    public void FacebookFriendsReady(List<FacebookActions.FriendInfo> list)
    {
        _waitBlock.SetActive(false);
        // A null list counts as a failed request, while an empty list means there are no friends
        // to show.
        if (list == null)
        {
            _lostConnectionBlock.gameObject.SetActive(true);
            return;
        }
        if (list.Count == 0)
        {
            _listEmptyBlock.gameObject.SetActive(true);
            return;
        }
        
        _buttons.gameObject.SetActive(true);
        _list.gameObject.SetActive(true);
        FriendsContainer.UpdateContainer(list);
    }

    public void SendLives()
    {
        // When offline, nothing is sent: the lost-connection popup opens and this window closes
        // from its callback.
        if (!GameServer.Instance.IsOnline())
        {
            UIMainController.Instance.GetWindow<UILostConnectionPopup>("LostConnection").OpenPopupCheckConnection(x => CloseWindow());
            return;
        }
        List<string> lst = new List<string>();
        // Collects the user ids of every checked friend.
        FriendsContainer.Foreach(x =>
        {
            if (x.Active)
            {
                lst.Add(x.Origin.UserInfo.Id);
            }
        });

        SimpleMonoSingleton<MessagesManager>.Instance.SendLives(lst, false, succes =>
        {
            FriendsContainer.Foreach(x =>
            {
                if (x.Active)
                {
                }
            });
            CloseWindow();
            // This window always closes after the send. The lost-connection popup opens again only
            // when the send failed and the game is still offline.
            if(!GameServer.Instance.IsOnline() && !succes) UIMainController.Instance.GetWindow<UILostConnectionPopup>("LostConnection").OpenPopupCheckConnection(x => CloseWindow());
        });
    }

    public void CheckAll()
    {
        foreach (var friend in FriendsContainer.GetAllItems())
        {
            // If every friend is checked, all become unchecked; otherwise all become checked.
            friend.Value.Check(!AllSelected);
        }
    }

    private int _selectedFriendsCount =0;
    public void Update()
    {
        // Example: with three friends and one checked, all ends false and any true, so the flag is
        // hidden and the button is enabled. With no friends, all stays true and any stays false.
        bool all = true, any = false;
        _selectedFriendsCount = 0;
        foreach (var friend in FriendsContainer.GetAllItems())
        {
            if (friend.Value.Active)
            {
                any = true;
                _selectedFriendsCount++;
            }
            else if (all) all = false;
        }
        SelectAllFlag.SetActive(all);

        AllSelected = all;
        ButtonObject.interactable = any;

    }
}
