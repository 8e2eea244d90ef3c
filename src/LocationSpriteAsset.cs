/*
 * Location slot that receives a Sprite and shows it on a SpriteRenderer. It stores sorting order
 * and flip flags in its own fields so they can be copied from a renderer and reapplied after each
 * load. Both the asset name and the full path it reports are spritePath.
 */
using UnityEngine;
using UnityEngine.Serialization;

#region LocationSpriteAsset

public class LocationSpriteAsset : BaseLocationAsset
{
	public SpriteRenderer spriteRenderer;
	
	/// <summary>
	/// Keeps values that were serialized under the earlier field name.
	/// </summary>
	[FormerlySerializedAs("spriteAtlassName")]
	public string spriteAtlasName;

	public string spritePath;

	public int sortingOrder;

	public bool flipX;

	public bool flipY;

	/// <summary>
	/// заполняет поля, значениями из SpriteRenderer
	/// </summary>
	/// <param name="sr">SpriteRenderer</param>
	public void FillFieldsBySpriteRenderer(SpriteRenderer sr)
	{
		this.sortingOrder = sr.sortingOrder;
		this.flipX = sr.flipX;
		this.flipY = sr.flipY;
	}

	/// <summary>
	/// Заполняет поля SpriteRenderer-а значениями из компонента
	/// </summary>
	/// <param name="sr">SpriteRenderer</param>
	public void FillSpriteRendererFields(SpriteRenderer sr)
	{
		sr.sortingOrder = this.sortingOrder;
		sr.flipX = this.flipX;
		sr.flipY = this.flipY;
	}

	public override string GetAssetName()
	{
		return this.spritePath;
	}

	public string GetAtlasName()
	{
		return this.spriteAtlasName;
	}

	public override bool NeedLoad()
	{
		// Always asks to be loaded, even when a sprite is already shown.
		return true;
	}

	public override void PutObject(Object obj)
	{
		// A loaded object that is not a Sprite becomes null, so the error is logged and the
		// renderer is left unchanged.
		Sprite sprite = obj as Sprite;
		if (sprite == null)
		{
			Debug.LogError("sprite not found at path: " + this.spritePath, gameObject);
			return;
		}
		// Finds or adds a SpriteRenderer on this object only when none is assigned, and keeps it
		// for later loads.
		if (this.spriteRenderer == null)
		{
			SpriteRenderer component = base.gameObject.GetComponent<SpriteRenderer>();
			if (component == null)
			{
				component = base.gameObject.AddComponent<SpriteRenderer>();
			}
			this.spriteRenderer = component;
		}
		this.spriteRenderer.sprite = sprite;
		// Order matters here: the stored sorting order and flips are applied after the sprite is
		// set.
		this.FillSpriteRendererFields(this.spriteRenderer);
	}

	public override string GetFullPath()
	{
		return this.spritePath;
	}

	public override BaseLocationAsset.LoadAssetType GetLoadAssetType()
	{
		return BaseLocationAsset.LoadAssetType.Sprite;
	}
	
	public override void ClearObject()
	{
		// Only the sprite is removed; the renderer itself stays on the object.
		if (this.spriteRenderer != null)
		{
			this.spriteRenderer.sprite = null;
		}
	}
}

#endregion
