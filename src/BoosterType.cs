/// <summary>
/// Booster kinds; NONE is 13, and Bomb5, declared after it, is 14.
/// </summary>
public enum BoosterType
{
    Lightning,
    Hammer,
    Bomb,
    Dynamite,
    Warhead,
    TwoBombs,
    DynamiteAndLightning,
    TntBomb,
    Swap = 8,
    Bomb1X3,
    Bomb2AndBomb3,
    Bomb4,
    Bomb5X2,
    NONE,
    Bomb5,
}
