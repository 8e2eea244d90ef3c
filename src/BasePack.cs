/*
 * A named pack of gifts, kept in AllGiftsPacks and found there by its asset name. Requests and
 * mails refer to one gift of a pack by the pack name and the gift's index.
 */
using UnityEngine;

namespace Gifts
{
    public abstract class BasePack : ScriptableObject
    {
        /// <summary>
        /// The gift at index, or null when the pack has no such gift.
        /// </summary>
        public abstract GiftNode GetGift(int index);

        /// <summary>
        /// Gives the pack's reward to the player.
        /// </summary>
        public abstract void ApplyAllGifts();
    }
}
