/*
 * One gift of a gift pack: a named amount that is given to the player by ApplyGift, with the UI
 * prefab that shows it. Gifts are assets of their own, so packs, mails and popups refer to them
 * and the kind of a gift (currency, booster, lives) is its class.
 */
using UnityEngine;

namespace Gifts
{
    public abstract class GiftNode : ScriptableObject
    {
        /// <summary>
        /// Localization name of the gift: the text is read as "Gift.&lt;giftName&gt;".
        /// </summary>
        public string giftName;

        [SerializeField]
        protected int value;

        [SerializeField]
        protected UIBaseGift prefab;

        public int Value
        {
            get { return value; }
        }

        public virtual UIBaseGift GetPrefab()
        {
            return prefab;
        }

        /// <summary>
        /// Gives the gift to the player.
        /// </summary>
        public abstract void ApplyGift();
    }
}
