/*
 * Sets the Image on the same GameObject from the main reference, logging an error and leaving the
 * Image unchanged when the component or sprite is missing.
 */
using UnityEngine;

using UnityEngine.UI;

public class UISpriteAssetReference : BaseAssetReference
{    
    public override bool NeedLoad()
    {
        return true;
    }

    public override void LoadObject()
    {
		Image image = GetComponent<Image>();
		if(image == null)
		{
			Debug.LogError("image component is null");	
			return;
		}

		Sprite sprite = GetAssetObject<Sprite>();
        if (sprite == null)
        {
            Debug.LogError("sprite is null", gameObject);
            return;
        }

		image.sprite = sprite;
    }

	public override BaseAssetReference.AssetType GetAssetType()
	{
		return AssetType.Sprite;
	}
}
