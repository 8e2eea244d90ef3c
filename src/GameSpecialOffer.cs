/*
 * Handles an offer paid with in-game coins. It reads its current and previous price from JSON and
 * shows both as plain numbers. On Use it tries to spend the coins: success grants every reward and
 * saves storage, while failure opens the bank popup, whose callback shows this same offer again.
 * The offer is also hidden once the purchase history marks it as viewed.
 */
using System;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

public class GameSpecialOffer : SpecialOffer
{
    public int PreviousPrice { get; set; }
    public int Price { get; set; }

    protected override void InitByJSON(JSONNode json)
    {
        base.InitByJSON(json);
        // Prices arrive as JSON strings; Convert.ToInt32 turns a null string into 0 and throws on
        // non-numeric text.
        PreviousPrice = Convert.ToInt32((string)json["previousPrice"]);
        Price = Convert.ToInt32((string)json["price"]);
    }

    public override string GetLocalizedOldPriceText()
    {
        return PreviousPrice.ToString();
    }

    public override string GetLocalizedNewPriceText()
    {
        return Price.ToString();
    }

    public override void Use()
    {
        if (MonoSingleton<GameController>.Instance.TrySpendCoins(Price))
        {
            RewardsList.ReceiveAllRewards();
            // Saving right after the rewards are granted means storage reflects both the coin
            // spend and the received rewards.
            MonoSingleton<Assets.Scripts.Core.StorageController>.Instance.SaveAll(false);

            foreach (BaseReward reward in RewardsList.Rewards)
            {
                KeyValuePair<int, string> analithicInfo = AnalyticsConstants.GetProductByReward(reward);
            }
        }
        else
        {
            UIBankPopup bankPopup = UIMainController.Instance.GetWindow<UIBankPopup>("BankPopup");
            bankPopup.OpenPopup(OnBankPopupCallback);
        }
    }

    public override bool IsAvailableOnLocation(SpecialOfferLocation location)
    {
        if (!base.IsAvailableOnLocation(location))
        {
            return false;
        }
        if (MonoSingleton<Assets.Scripts.Core.StorageController>.Instance.IAPHistory.IsOfferViewed(this))
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Reopens this offer after the bank popup closes, so the player can retry the purchase.
    /// </summary>
    private void OnBankPopupCallback(PopupCallbackParameters parameters)
    {
        MonoSingleton<GameController>.Instance.SpecialOffers.ShowSpecialOffer(this);
    }
}
