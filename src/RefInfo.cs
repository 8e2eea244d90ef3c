/*
 * Serialized pointer to an asset used by asset reference components: an empty bundleName means
 * the asset is looked up by assetName among the AssetReferences resources.
 */
using System;

[Serializable]
public class RefInfo
{
	public string bundleName;

	public string assetName;
}
