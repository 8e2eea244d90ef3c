/// <summary>
/// Holds ad placement name constants; the journal and game UI entries have string values that
/// differ from their field names.
/// </summary>
public static class AdvertisementConstants
{
    public const string PLACEMENT_CINEMA_BUILDING = "Cinema_Building";
    public const string PLACEMENT_BUSINESS_JOURNAL = "Quest_Window";
    public const string PLACEMENT_BUSINESS_GAMEUI = "Game_Window";
    public const string PLACEMENT_LEVEL_FAIL = "Level_fail";
    public const string PLACEMENT_EXTRA_LIFE = "Extra_life";
}
