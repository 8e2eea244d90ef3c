/// <summary>
/// Holds sixteen achievement identifier strings and one leaderboard identifier string as constants.
/// Because they are const, each value is compiled into the code that reads it, so changing a value
/// requires rebuilding those callers.
/// </summary>
public static class GPGSIds
{
    public const string achievement_flapper = "ACHIEVEMENT_ID_FLAPPER";
    public const string achievement_trowel_magnifier = "ACHIEVEMENT_ID_TROWEL_MAGNIFIER";
    public const string achievement_gem_specialist = "ACHIEVEMENT_ID_GEM_SPECIALIST";
    public const string achievement_city_builder = "ACHIEVEMENT_ID_CITY_BUILDER";
    public const string achievement_city_master = "ACHIEVEMENT_ID_CITY_MASTER";
    public const string achievement_rattle_master = "ACHIEVEMENT_ID_RATTLE_MASTER";
    public const string achievement_electroball_blizzard = "ACHIEVEMENT_ID_ELECTROBALL_BLIZZARD";
    public const string achievement_rattlebox = "ACHIEVEMENT_ID_RATTLEBOX";
    public const string achievement_gem_talent = "ACHIEVEMENT_ID_GEM_TALENT";
    public const string achievement_good_start = "ACHIEVEMENT_ID_GOOD_START";
    public const string achievement_fireworks = "ACHIEVEMENT_ID_FIREWORKS";
    public const string achievement_gem_guru = "ACHIEVEMENT_ID_GEM_GURU";
    public const string achievement_city_builder_guru = "ACHIEVEMENT_ID_CITY_BUILDER_GURU";
    /// <summary>
    /// This is the only leaderboard identifier; the order of const fields has no effect on their
    /// values.
    /// </summary>
    public const string leaderboard_completed_levels = "LEADERBOARD_ID_COMPLETED_LEVELS";
    public const string achievement_megapolis = "ACHIEVEMENT_ID_MEGAPOLIS";
    public const string achievement_gem_master = "ACHIEVEMENT_ID_GEM_MASTER";
    public const string achievement_boost_researcher = "ACHIEVEMENT_ID_BOOST_RESEARCHER";
}
