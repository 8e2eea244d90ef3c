/*
 * A gift of lives: Value hearts (GameController keeps them within the hearts limit), or, when
 * unlimited, Value seconds of unlimited lives.
 */
using UnityEngine;

namespace Gifts
{
    [CreateAssetMenu(menuName = "Gifts/Lives gift")]
    public class LivesGift : WeightedGiftNode, ILivesGift
    {
        public bool unlimited;

        public override void ApplyGift()
        {
            if (unlimited)
            {
                MonoSingleton<GameController>.Instance.UseInfinityLives(Value);
            }
            else
            {
                MonoSingleton<GameController>.Instance.AddHearts(Value);
            }
        }
    }
}
