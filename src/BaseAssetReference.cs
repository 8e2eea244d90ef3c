/*
 * Base for components that fill themselves from RefInfo references; subclasses decide whether and
 * how to load, and GetAssetObject resolves a reference by loading an AssetReferenceSO from the
 * AssetReferences resources and casting the asset it holds.
 */
using UnityEngine;
using UnityEngine.UI;

public abstract class BaseAssetReference : MonoBehaviour
{
	public enum AssetType
	{
		Sprite,
		TextMesh,
	}

	public RefInfo MainInfo;

	public abstract bool NeedLoad();

	public abstract void LoadObject();

	public abstract AssetType GetAssetType();

    public T GetAssetObject<T>() where T : Object
    {
        return GetAssetObject<T>(MainInfo);
    }

    public T GetAssetObject<T>(RefInfo refInfo) where T : Object
    {
        // Only an empty bundle name with a set asset name is resolved; any other combination
        // returns null without logging.
        if (string.IsNullOrEmpty(refInfo.bundleName) && !string.IsNullOrEmpty(refInfo.assetName))
        {
            AssetReferenceSO assetObj = ResourceManager.GetResource<AssetReferenceSO>(
                "AssetReferences", refInfo.assetName);

            if (assetObj == null)
            {
                Debug.LogError("asset is null " + refInfo.assetName, gameObject);
                return null;
            }

            // The as cast yields null when the stored asset is not a T.
            return assetObj.asset as T;

        }

        return null;
    }
}
