/// <summary>
/// Holds the single name string used for asset references.
/// </summary>
public static class AssetRefsConstants
{
    public const string ASSET_REFERENCES = "AssetReferences";
}
