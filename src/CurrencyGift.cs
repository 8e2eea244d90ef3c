/*
 * A gift of soft currency: Value of currencyType, credited through GameController (which saves
 * and raises the currency change).
 */
using UnityEngine;

namespace Gifts
{
    [CreateAssetMenu(menuName = "Gifts/Currency gift")]
    public class CurrencyGift : WeightedGiftNode, ICurrencyGift
    {
        public SoftCurrencyType currencyType = SoftCurrencyType.Coins;

        public SoftCurrencyType ValueType
        {
            get { return currencyType; }
        }

        public override void ApplyGift()
        {
            MonoSingleton<GameController>.Instance.AddRewardCurrency(Value, currencyType);
        }
    }
}
