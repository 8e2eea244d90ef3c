/*
 * Shows the lives inbox. On open it hides the game HUD, shows a wait block and starts the
 * MessagesManager receiver, whose reply comes back through OnGotRequests. That reply fills the
 * container, together with the locally stored RequestsManager requests when a Facebook login
 * exists, and every item's click is routed to ItemClicked. A click applies a gift, accepts a
 * friend's life or sends a life back, and then removes the item; once the container is empty the
 * popup closes. While the last fetch failed, gotRequestsError stays set and RepeatRequest restarts
 * the receiver after a delay, which loops until a reply without error arrives.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Analytics;
using Facebook.Unity;
using Gifts;
using UnityEngine;

public class UILivesInboxPopup : UIPopupWindow {

    public UILivesInboxContainer RequestsContainer;
    public List<RequestInfo> Requests;

    [SerializeField]
    private GameObject _requestsBlock;
    [SerializeField]
    private GameObject _lostConnectionBlock;
    [SerializeField]
    private GameObject _waitBlock;
    [SerializeField]
    private GameObject _button;

    private UINotificationsPanel notificationsPanel;
    private bool gotRequestsError = false;

    public void OpenPopupCustom(List<RequestInfo> list)
    {
        Requests = list;
        OpenPopup((x) => {
        });
    }

    protected override void CreateWindow()
    {
        base.CreateWindow();
    }

    public override void OpenWindow()
    {
        base.OpenWindow();
        var gameWindow = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
        if(gameWindow != null){
            gameWindow.HideHUD();
        }
        notificationsPanel = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI").notificationsPanel;

        _lostConnectionBlock.SetActive(false);
        _requestsBlock.SetActive(false);
        _button.SetActive(false);
        // Treated as failed until a reply comes, so a focus-triggered RepeatRequest during the
        // wait restarts the receiver.
        gotRequestsError = true;

        // CloseWindow clears this handler, so replies arriving after close do not reach this
        // popup.
        SimpleMonoSingleton<MessagesManager>.Instance.OnRequestsReady = OnGotRequests;
        SimpleMonoSingleton<MessagesManager>.Instance.StartMessagesReceiver();
        _waitBlock.SetActive(true);
        // Without a Facebook login no server reply is awaited, so the local requests are shown at
        // once; the error flag passed here shows the lost-connection block and schedules a retry
        // in 10 seconds.
        if (!FacebookActions.IsFacebookLoggedIn())
        {
            OnGotRequests(true, MonoSingleton<RequestsManager>.Instance.requests);
        }
    }

    public override void CloseWindow()
    {
        base.CloseWindow();
        SimpleMonoSingleton<MessagesManager>.Instance.OnRequestsReady = null;
        var gameWindow = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
        if(gameWindow != null)
        {
            gameWindow.ShowHUD();
        }
    }

    /// <summary>
    /// Requests is rebuilt from scratch on every reply. For example, 3 server requests plus 2 local
    /// ones give 5 items and a hearts badge of 5.
    /// </summary>
    void OnGotRequests(bool error, List<RequestInfo> requests)
    {
        _waitBlock.SetActive(false);
        _requestsBlock.SetActive(true);
        _button.SetActive(true);
        gotRequestsError = error;
        if (error)
        {
            _lostConnectionBlock.SetActive(true);

            RepeatRequest(10f);
        }
        else
        {
            _lostConnectionBlock.SetActive(false);
        }

        // Copying first means AddRange never changes the list the caller passed in.
        Requests = new List<RequestInfo>(requests);
        if (FacebookActions.IsFacebookLoggedIn())
        {
            Requests.AddRange(MonoSingleton<RequestsManager>.Instance.requests);
        }

        // Every item's click is wired back to ItemClicked before the container builds its views.
        Requests.ForEach(x => x.OnItemClick = ItemClicked);
        RequestsContainer.UpdateContainer(Requests);
        notificationsPanel.UpdateHeartsNotifications(Requests.Count);
    }

    /// <summary>
    /// Has three paths. Gift items apply a pack gift locally. Incoming lives (Type Gift) are
    /// accepted on the server and add one heart. Other requests send a life back to their sender.
    /// </summary>
    private void ItemClicked(UIRequestItem info)
    {
        if(info is UIGiftRequestItem)
        {
            var giftPack = MonoSingleton<GameController>.Instance.AllGiftsPacks.GetPack(info.Origin.Pack);
            if (giftPack)
            {
                Gifts.GiftNode gift = giftPack.GetGift(info.Origin.Index);
                if (gift)
                {
                    // With hearts at the limit, a lives gift stays in the inbox, because the
                    // return skips both the removal and the close check.
                    if (gift is ILivesGift && MonoSingleton<GameController>.Instance.IsHeartsLimitReached())
                    {
                        UILivesFullPopup popup = UIMainController.Instance.GetWindow<UILivesFullPopup>("LivesFullPopup");
                        popup.OpenWindow();
                        return;
                    }
                    gift.ApplyGift();
                }
            }
            // Reached even when the pack or the gift is not found, so such entries are dropped
            // from both the view and RequestsManager.
            RequestsContainer.Remove(info);
            MonoSingleton<RequestsManager>.Instance.RemoveRequest(info.Origin);
        } else
        {
            if (info.Origin.Type == RequestInfo.RequestType.Gift)
            {
                if (MonoSingleton<GameController>.Instance.IsHeartsLimitReached())
                {
                    UILivesFullPopup popup = UIMainController.Instance.GetWindow<UILivesFullPopup>("LivesFullPopup");
                    popup.OpenPopup((x) =>
                    {
                        
                    });                                                      
                } else
                {
                    // The item stays until the server confirms; on an error it remains in the list
                    // for another try.
                    SimpleMonoSingleton<MessagesManager>.Instance.AcceptGift(info.Origin.Sender.Id, (response, error) =>
                    {
                        if (string.IsNullOrEmpty(error))
                        {
                            Debug.LogWarningFormat("response:{0}", response);

                            MonoSingleton<GameController>.Instance.AddHearts(1);
                            RequestsContainer.Remove(info);
                            CheckForClose();
                        }
                        else
                        {
                            Debug.LogWarningFormat("response:{0}\terror:{1}", response, error);
                        }
                    } );
                }
            }
            else
            {
                // The request is closed and the item removed only after the send reports success.
                SimpleMonoSingleton<MessagesManager>.Instance.SendLives(new List<string>() { info.Origin.Sender.Id }, true, (succes) =>
                {
                    if (succes)
                    {
                        SimpleMonoSingleton<MessagesManager>.Instance.CloseRequest(new List<string>() { info.Origin.Sender.Id, });
                        RequestsContainer.Remove(info);
                        CheckForClose();
                    }
                });
            }
        }
        // Closes the popup once no items are left; removals made by the asynchronous callbacks
        // happen later.
        CheckForClose();
    }

    private void CheckForClose()
    {
        if(RequestsContainer.GetAllItems().Count <= 0)
        {
            var gameWindow = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
            gameWindow.notificationsPanel.UpdateHeartsNotifications(0);
            CloseWindow();
        }
    }

    public void ProcessAll()
    {
        // Takes a snapshot first, because ItemClicked removes entries from the container while the
        // loop runs.
        var items = RequestsContainer.GetAllItems().Values;
        UIRequestItem[] tmp = new UIRequestItem[items.Count];
        items.CopyTo(tmp, 0);
        for(int i = 0; i < tmp.Length; i++)
        {
            ItemClicked(tmp[i]);
        }
    }

    public void Process()
    {
        ProcessAll();
    }

    /// <summary>
    /// Regaining focus triggers a retry two seconds later, which only acts if the last fetch
    /// failed.
    /// </summary>
    private void OnApplicationFocus(bool focus)
    {
        if (focus)
        {
            RepeatRequest(2);
        }
    }

    /// <summary>
    /// The flag is checked when the delay ends, not when the retry is scheduled, so a successful
    /// reply in between cancels the retry.
    /// </summary>
    void RepeatRequest (float delay)
    {
        InvokeHelper.Invoke(new Action(() => {
            if (gotRequestsError)
            {
                StopAllCoroutines();
                if (enabled)
                {
                    SimpleMonoSingleton<MessagesManager>.Instance.StartMessagesReceiver();
                }
            }
        }), delay);

    }

}
