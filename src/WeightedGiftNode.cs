/*
 * A gift with a weight, so that a weighted pack can draw it at random: the chance of each gift is
 * its weight over the sum of the pack's weights. Every kind of gift is weighted, so one gift asset
 * serves plain packs (where the weight is not read) and weighted packs alike.
 */
using Assets.Scripts.Analytics.Core;
using UnityEngine;

namespace Gifts
{
    public abstract class WeightedGiftNode : GiftNode, IWeightObject
    {
        [SerializeField]
        protected float weight = 1f;

        public float Weight
        {
            get { return weight; }
        }

        /// <summary>
        /// Reports to the game's analytics that this gift was drawn and given.
        /// </summary>
        public void TrackGift()
        {
            EventObject eventObject = new EventObject("gift", AnalytictsType.DORNERO);
            eventObject.Params.AddParam("gift_id", GiftAnaliticsUtils.GetProductNameByGift(this));
            eventObject.Params.AddParam("gift_name", giftName);
            eventObject.Params.AddParam("amount", Value);
            AnalyticsController.Instance.SendEvent(eventObject);
        }
    }
}
