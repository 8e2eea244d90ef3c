/*
 * A Unity property attribute that names up to three sibling serialized properties, for a path, a
 * bundle name and an asset name. It also has public fields for the path, bundle and asset values
 * themselves.
 */
using UnityEngine;

public class AssetPathAttribute : PropertyAttribute
{
    public string propertyPath;
    public string propertyBundleName;
    public string propertyAssetName;

    /// <summary>
    /// No constructor assigns these three fields, so they stay null unless something sets them
    /// directly.
    /// </summary>
    public string assetPath;
    public string assetBundleName;
    public string assetName;

    public AssetPathAttribute()
    {
    }

    public AssetPathAttribute(string propertyPath, string propertyBundleName, string propertyAssetName)
    {
        this.propertyPath = propertyPath;
        this.propertyBundleName = propertyBundleName;
        this.propertyAssetName = propertyAssetName;
    }

    public AssetPathAttribute(string propertyPath, string propertyBundleName)
    {
        this.propertyPath = propertyPath;
        this.propertyBundleName = propertyBundleName;
        // The two-argument form leaves only the asset-name property unset, stored as an empty
        // string rather than null. The one-argument form below does the same for both bundle and
        // asset names.
        propertyAssetName = string.Empty;
    }


    public AssetPathAttribute(string propertyPath)
    {
        this.propertyPath = propertyPath;
        propertyBundleName = string.Empty;
        propertyAssetName = string.Empty;
    }
}
