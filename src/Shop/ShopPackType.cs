namespace Shop
{
    /// <summary>
    /// Tab of the shop a pack belongs to; the names match ShopItemAttribute.GroupConstants and build
    /// the Shop localization keys (see ShopType).
    /// </summary>
    public enum ShopPackType
    {
        Animal,
        Building
    }
}
