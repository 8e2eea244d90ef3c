/// <summary>
/// Gift pack name constants, including three format templates; PACK_ALL_GIFTS_PACKS matches
/// GameConstants.PATH_TO_ALL_GIFTS_PACK.
/// </summary>
public static class GiftsConstants
{
    public const string PACK_ALL_GIFTS_PACKS = "AllGiftsPacks";

    public const string PACK_FACEBOOK = "FacebookGifts";

    public const string PACK_ADS = "AdsGifts";
    public const string PACK_UNSUPPORTED_ADS = "AdsUnsupportedGifts";

    public const string PACK_CHEST_LEVEL1 = "ChestLevel1";
    public const string PACK_CHEST_LEVEL2 = "ChestLevel2";

    /// <summary>
    /// These are templates for string.Format: passing 3 gives MissingFor3DaysGifts, and the day
    /// template takes two arguments.
    /// </summary>
    public const string PACK_MISSING_FOR_N_DAYS = "MissingFor{0}DaysGifts";
    public const string PACK_DAY_N_COMPLETE = "{0}Day{1}Reward";
    public const string PACK_CHAPTER_N_COMPLETE = "{0}Reward";
}
