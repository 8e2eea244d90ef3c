namespace Assets.Scripts.Cutscene
{
    /// <summary>
    /// How a cutscene condition compares the player's level with the authored count: Equal, More
    /// (level at least the count) or Less (level below the count). Read from the XML by name.
    /// </summary>
    public enum CompareType
    {
        Equal,
        More,
        Less
    }
}
