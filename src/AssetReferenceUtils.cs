/*
 * Extension method that loads every asset reference under a GameObject, inactive children
 * included, when it asks for it, then applies every text style there, so styles run after
 * references are filled.
 */
using UnityEngine;

public static class AssetReferenceUtils
{
    public static void LoadAssets(this GameObject go)
    {
		BaseAssetReference[] baseAssetReferences = go.GetComponentsInChildren<BaseAssetReference>(true);
        foreach (var item in baseAssetReferences)
        {
            if (item.NeedLoad())
                item.LoadObject();
        }

        TextStyleComponent[] textComponents = go.GetComponentsInChildren<TextStyleComponent>(true);
        foreach (var item in textComponents)
        {
            item.ApplyStyle();
        }
    }
}
