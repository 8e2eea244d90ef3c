namespace Assets.Scripts.Analytics.Core
{
    /// <summary>
    /// The analytics systems an event goes to, combined as flags: devtodev (its SDK), Dornero (the
    /// game's own analytics, tracked on the game server), Adjust and the install tracker. On a
    /// parameter the flags name the systems that do not receive it; NONE sends it everywhere.
    /// </summary>
    [System.Flags]
    public enum AnalytictsType
    {
        NONE = 0,
        DEVTODEV = 1,
        DORNERO = 2,
        ADJUST = 4,
        TRACKER = 8
    }
}
