/*
 * Names of boosters and gifts as the analytics events report them: the product names of
 * AnalyticsConstants ("Gold", "Keys", "Lives", "BoosterHammer"...).
 */
namespace Gifts
{
    public static class GiftAnaliticsUtils
    {
        /// <summary>
        /// "Booster" followed by the booster's name, e.g. BoosterHammer.
        /// </summary>
        public static string GetBoosterNameById(BoosterType boosterType)
        {
            return "Booster" + boosterType;
        }

        public static string GetProductNameByGift(GiftNode gift)
        {
            if (gift is ICurrencyGift)
            {
                return AnalyticsConstants.GetProductByCurrency((gift as ICurrencyGift).ValueType).Value;
            }
            if (gift is IBoosterGift)
            {
                return GetBoosterNameById((gift as IBoosterGift).ValueType);
            }
            if (gift is ILivesGift)
            {
                return AnalyticsConstants.GS_PRODUCT_LIVES;
            }
            return gift.giftName;
        }
    }
}
