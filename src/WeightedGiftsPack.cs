/*
 * A pack of which one gift is drawn at random by weight (rewarded-video gifts, chests, absence
 * rewards). Applying the pack gives one drawn gift.
 */
using UnityEngine;

namespace Gifts
{
    [CreateAssetMenu(menuName = "Gifts/Weighted gifts pack")]
    public class WeightedGiftsPack : BasePack
    {
        [SerializeField]
        private WeightedCollection<WeightedGiftNode> gifts = new WeightedCollection<WeightedGiftNode>();

        public WeightedCollection<WeightedGiftNode> Gifts
        {
            get { return gifts; }
        }

        public override GiftNode GetGift(int index)
        {
            if (index < 0 || index >= gifts.Collection.Count)
            {
                return null;
            }
            return gifts.Collection[index];
        }

        public override void ApplyAllGifts()
        {
            if (gifts.Collection.Count == 0)
            {
                return;
            }
            gifts.GetRandomWeightedItem().ApplyGift();
        }
    }
}
