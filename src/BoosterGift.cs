/*
 * A gift of Value boosters of boosterType.
 */
using UnityEngine;

namespace Gifts
{
    [CreateAssetMenu(menuName = "Gifts/Booster gift")]
    public class BoosterGift : WeightedGiftNode, IBoosterGift
    {
        public BoosterType boosterType;

        public BoosterType ValueType
        {
            get { return boosterType; }
        }

        /// <summary>
        /// Value is inherited from WeightedGiftNode; GameController.AddBooster receives that amount
        /// together with boosterType.
        /// </summary>
        public override void ApplyGift()
        {
            MonoSingleton<GameController>.Instance.AddBooster(boosterType, Value);
        }
    }
}
