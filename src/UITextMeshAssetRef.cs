/*
 * When loaded, applies every text style component on its own GameObject and resolves no asset
 * reference.
 */
using UnityEngine;

public class UITextMeshAssetRef : BaseAssetReference 
{
	public override BaseAssetReference.AssetType GetAssetType()
	{
		return AssetType.TextMesh;
	}

	public override void LoadObject ()
	{
		// GetComponents checks this GameObject only, not its children.
		TextStyleComponent[] baseStyleComponent = GetComponents<TextStyleComponent> ();
		foreach (var item in baseStyleComponent) 
		{
			item.ApplyStyle ();
		}
	}

    public override bool NeedLoad()
    {
        return true;
    }
}
