/// <summary>
/// Kinds of reward named by the store products, daily bonuses and advertisement settings
/// (BaseReward.CreateRewardByType builds one of each; the product data names them by enum name).
/// </summary>
public enum RewardType
{
    Coins,
    RandomCoins,
    BoosterHammer,
    BoosterTwoBombs,
    BoosterBomb1X3,
    BoosterBomb2AndBomb3,
    BoosterBomb4,
    BoosterBomb5X2,
    BoosterLightning,
    BoosterDynamiteAndLightning,
    BoosterSwap,
    LivesRefill,
    OneLiveRefill,
    UnlimitedLives,
    Chest
}
