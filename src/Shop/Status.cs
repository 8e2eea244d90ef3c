namespace Shop
{
    /// <summary>
    /// Status of a shop item, a training item or a building skin: shown locked, open to buy, or
    /// bought. The lower-case names are the ones the saves and data carry.
    /// </summary>
    public enum Status
    {
        locked,
        unlocked,
        bought
    }
}
