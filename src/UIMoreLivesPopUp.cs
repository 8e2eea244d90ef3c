/*
 * Offers a coin refill of lives, with a countdown to the next heart. OpenWindow subscribes
 * OnHeartsChanged to GameController and calls it once to set the initial state; CloseWindow
 * unsubscribes. BuyMoreButtonAction spends coins and refills. When coins are short, it opens the
 * bank if the game is online, or the lost-connection popup if not, and this popup reopens
 * afterwards.
 */
using System;
using Assets.Scripts.Analytics;
using Assets.Scripts.Core;
using TMPro;
using UnityEngine;

public class UIMoreLivesPopUp : UILivesPopup
{

    [SerializeField]
    private GameObject _buyButton;
    [SerializeField]
    private UIUpdater _timerUpdater;
    [SerializeField]
    private TMP_Text _timerText;
    [SerializeField]
    private TMP_Text _coinsText;
    [SerializeField]
    private GameObject _timerLayout;

    private int _heartPrice;

    [ContextMenu("OpenWindow")]
    public override void OpenWindow()
    {
        base.OpenWindow();
        // The price is read on every open, and the same value is charged in BuyMoreButtonAction.
        _heartPrice = ResourceManager.GetGameSettings().oneHeartPrice;
        _coinsText.text = _heartPrice.ToString();
        MonoSingleton<GameController>.Instance.HeartsChanged += OnHeartsChanged;

        // Passing null works because the handler reads the heart state from GameController, not
        // from its args.
        OnHeartsChanged(null);
    }

    public void OnHeartsChanged(ValueChangedArgs<int> args)
    {
        Debug.Log("call get more hearts");
        if (!MonoSingleton<GameController>.Instance.IsHeartsLimitReached())
        {
            // While hearts are below the limit, the updater keeps the countdown text current; at
            // the limit, the timer and the buy button are hidden.
            _timerUpdater.StartUpdater(() => _timerText.text = GetHeartRecoveryTimeLeftString(), 0f);
            _timerLayout.SetActive(true);
            _buyButton.SetActive(true);
        } else
        {
            _timerUpdater.StopUpdater();
            _timerLayout.SetActive(false);
            _buyButton.SetActive(false);
        }
    }


    private string GetHeartRecoveryTimeLeftString()
    {
        // For example, 3725 seconds gives 01:02:05 and 125 seconds gives 02:05. Days are not
        // shown, so 90000 seconds displays 01:00:00.
        TimeSpan recoveryTimeSpan = new TimeSpan(0, 0, MonoSingleton<GameController>.Instance.GetHeartRecoveryTimeLeft());
        if (recoveryTimeSpan.Hours == 0)
        {
            return string.Format(
                "{0:00}:{1:00}", recoveryTimeSpan.Minutes,
                recoveryTimeSpan.Seconds);
        }

        return string.Format(
            "{0:00}:{1:00}:{2:00}", recoveryTimeSpan.Hours,
            recoveryTimeSpan.Minutes, recoveryTimeSpan.Seconds);
    }

    public void BuyMoreButtonAction()
    {
        PopupCallbackParameters resultParams = new PopupCallbackParameters();
        // Saving right after the refill stores the spent coins and the full hearts together.
        if (MonoSingleton<GameController>.Instance.TrySpendCoins(_heartPrice))
        {
            CommonEventsSender.CoinsSpent("Lives", "location", "get_more_lives", _heartPrice);
            MonoSingleton<GameController>.Instance.RefillHearts();
            MonoSingleton<StorageController>.Instance.SaveAll(false);
            resultParams.CallbackType = PopupCallbackType.Accepted;

            if (_callback != null)
            {
                _callback(resultParams);
            }
            CloseWindow();
        }
        else if (GameServer.Instance.IsOnline())
        {
            UIBankPopup bankPopup = UIMainController.Instance.GetWindow<UIBankPopup>("BankPopup");
            // When the bank closes, this popup reopens with the same callback; closing it here
            // does not call that callback.
            bankPopup.OpenPopup("location", "get_more_lives", "Lives", (x) =>
            {
                OpenPopup(_callback);
            });
            CloseWindow();
        } else
        {
            UILostConnectionPopup restartPopup = UIMainController.Instance.GetWindow<UILostConnectionPopup>("LostConnection");
            // The offline retry reopens this popup, while CloseByButton first reports Denied to
            // the caller.
            restartPopup.OpenPopupCheckConnection((x) =>
            {
                OpenWindow();
            });
            CloseByButton();
        }
    }


    public void CloseByButton()
    {
        PopupCallbackParameters resultParams = new PopupCallbackParameters();
        resultParams.CallbackType = PopupCallbackType.Denied;

        if (_callback != null)
        {
            _callback(resultParams);
        }
        CloseWindow();
    }

    public override void CloseWindow()
    {
        base.CloseWindow();
        // Pairs with the subscription in OpenWindow; without it, every reopen would add another
        // handler.
        MonoSingleton<GameController>.Instance.HeartsChanged -= OnHeartsChanged;
    }

}
