/*
 * Absence-reward popup whose gift pack is chosen by rewardDay. Each chosen gift is either applied
 * at once or queued as an inbox request, then reported to analytics and tracked.
 */
using System;
using Assets.Scripts.Analytics;
using Gifts;
using UnityEngine;

public class UIMissingForNDaysPopup : UIAdvertisementPopup
{
    public int rewardDay;

    public override string PackName
    {
        get
        {
            // For example, rewardDay 5 gives the pack name MissingFor5DaysGifts.
            return String.Format("MissingFor{0}DaysGifts", rewardDay);
        }
    }

    public override WeightedGiftsPack GiftsPack
    {
        get
        {
            // The pack is looked up once and cached in the base field, then returned through the
            // base getter.
            if (giftsPack == null)
            {
                giftsPack = MonoSingleton<GameController>.Instance.AllGiftsPacks.GetPack(PackName) as WeightedGiftsPack;
            }
            return base.GiftsPack;
        }
    }

    [ContextMenu("openWindow")]
    public override void OpenWindow()
    {
        base.OpenWindow();
    }

    protected override RequestInfo GetRequest(UIBaseGift gift)
    {
        return base.GetRequest(gift);
    }

    protected override int GetMovementSourceType()
    {
        return (int)MovementSource.MissingForNDays;
    }

    protected override void ApplyGift(UIAnimatedGift gift)
    {
        // Only days 2, 5 and 7 get a source tag; any other day reports an empty source.
        string source = string.Empty;

        if(rewardDay == 2)
        {
            source = "2_day_absence";
        }
        if(rewardDay == 5)
        {
            source = "5_day_absence";
        }
        if(rewardDay == 7)
        {
            source = "7_day_absence";
        }

        // Currency is credited now. Other gifts become a RequestInfo added to RequestsManager,
        // which the lives inbox lists alongside server requests.
        if (gift.Origin is ICurrencyGift)
        {
            gift.Origin.ApplyGift();
            CommonEventsSender.Reward("Coins", "location", source, 0, gift.Origin.Value);
            CommonEventsSender.CoinsReceived("location", source, gift.Origin.Value);
        }
        else
        {            
            CommonEventsSender.Reward(GiftAnaliticsUtils.GetProductNameByGift(gift.Origin), "location", source, 0, gift.Origin.Value);            
            RequestInfo request = GetRequest(gift.gift);
            MonoSingleton<RequestsManager>.Instance.AddRequest(request);
        }
        (gift.Origin as WeightedGiftNode).TrackGift();
    }

}
