/*
 * A pack whose gifts are all given together (chapter and day rewards, mail rewards, shop item
 * rewards).
 */
using System.Collections.Generic;
using UnityEngine;

namespace Gifts
{
    [CreateAssetMenu(menuName = "Gifts/Gifts pack")]
    public class GiftsPack : BasePack
    {
        public List<GiftNode> giftList = new List<GiftNode>();

        public override GiftNode GetGift(int index)
        {
            if (index < 0 || index >= giftList.Count)
            {
                return null;
            }
            return giftList[index];
        }

        public override void ApplyAllGifts()
        {
            for (int i = 0; i < giftList.Count; i++)
            {
                if (giftList[i] != null)
                {
                    giftList[i].ApplyGift();
                }
            }
        }
    }
}
