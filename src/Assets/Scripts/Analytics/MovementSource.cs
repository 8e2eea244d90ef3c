namespace Assets.Scripts.Analytics
{
    /// <summary>
    /// Where a currency or product movement came from, as the game's analytics numbers it (the
    /// same numbers as AnalyticsConstants.GS_MOVEMENT_SOURCE_TYPE_*; the rewarded-video popup
    /// reports RewardedVideoLocation).
    /// </summary>
    public enum MovementSource
    {
        MainLevel = 1,
        AnimalLevel = 2,
        Quest = 3,
        Location = 4,
        Store = 5,
        SocialInvite = 6,
        FriendsExchange = 7,
        SocialProfile = 8,
        LoginBonus = 9,
        Collect = 10,
        Tutorial = 11,
        Timer = 12,
        RewardedVideoLocation = 13,
        RewardedVideoLevel = 14,
        RewardedVideoLives = 15,
        TrainingLevel = 16,
        BussinesLevel = 17,
        MissingForNDays = 18
    }
}
