/*
 * Lets the player pick Facebook friends and send them a request for lives. Opening the window
 * subscribes to the friends-ready event and then asks for the friend list. The callback fills the
 * container, or closes the popup when the list is null. Each frame, Update scans every friend item
 * to cache whether all are selected and to enable the send button. CheckAll uses that cached
 * state, and AskLives gathers the ids of checked friends before closing.
 */
using System.Collections.Generic;
using Assets.Scripts.Analytics;
using UnityEngine;
using UnityEngine.UI;

public class UIAskLivesPopup : UIPopupWindow
{
    public UIFriendsContainer FriendsContainer;
    public GameObject SelectAllFlag;
    public Button ButtonObject;

    /// <summary>
    /// Rewritten by Update every frame. CheckAll checks every item with its negation, so one press
    /// selects everyone unless everyone is already selected, in which case it clears them all.
    /// </summary>
    private bool AllSelected = true;

    private bool _isSubscridedForFb;
    private int _selectedFriendsCount = 0;

    protected override void CreateWindow()
    {
        base.CreateWindow();
        FriendsContainer.Init();
    }

    [ContextMenu("openwindow")]
    public override void OpenWindow()
    {
        base.OpenWindow();
        FacebookActions.OnFacebookFriendsReady += FacebookFriendsReady;
        _isSubscridedForFb = true;
        FacebookActions.FacebookGetFriendsList();
    }

    public void Close()
    {
        CloseWindow();
    }

    public override void CloseWindow()
    {
        base.CloseWindow();

        // Removes the handler only if OpenWindow added it. Resetting the flag keeps OnDestroy from
        // removing it again after a close.
        if (FacebookActions.OnFacebookFriendsReady != null && _isSubscridedForFb)
        {
            _isSubscridedForFb = false;
            FacebookActions.OnFacebookFriendsReady -= FacebookFriendsReady;
        }
    }

    void OnDestroy()
    {
        if (FacebookActions.OnFacebookFriendsReady != null && _isSubscridedForFb)
        {
            _isSubscridedForFb = false;
            FacebookActions.OnFacebookFriendsReady -= FacebookFriendsReady;
        }
    }

    public void FacebookFriendsReady(List<FacebookActions.FriendInfo> list)
    {
        // A null list is treated as a failed fetch, so the popup closes, which also removes the
        // event handler.
        if (list == null)
        {
            Close();
            return;
        }
        FriendsContainer.UpdateContainer(list);
    }

    public void AskLives()
    {
        var lst = new List<string>();
        FriendsContainer.Foreach(x =>
        {
            // Only checked (Active) items add their user id, so unchecked friends are never asked.
            if (x.Active) lst.Add(x.Origin.UserInfo.Id);
        });
        SimpleMonoSingleton<MessagesManager>.Instance.AskLives(lst, null);
        CloseWindow();
    }

    public void CheckAll()
    {
        foreach (var friend in FriendsContainer.GetAllItems())
        {
            friend.Value.Check(!AllSelected);
        }
    }

    public void Update()
    {
        // Because all starts true, an empty container shows the select-all flag while enough stays
        // false, so the send button is disabled.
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
        SelectAllFlag.SetActive(all);
        AllSelected = all;
        ButtonObject.interactable = enough;
    }
}
