/*
 * Groups sprite data assets and finds sprites by name. It searches either across all atlases in
 * list order or only in the atlas whose texture name matches. Any lookup that fails is logged and
 * returns null.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// На основании DataBase создается ссылка в AssetBundlesLoader.
/// </summary>
[CreateAssetMenu(menuName = "Location/SpriteAssetDataBase")]
public class SpriteAssetDataBase : ScriptableObject
{
	public SpriteAssetDataBase subSpriteAssetDataBase;
	public List<SpriteAssetData> spriteAssetDatas = new List<SpriteAssetData>();

	public Sprite FindSprite(string name)
	{
		// The first atlas in list order that contains the name wins.
		foreach (var spriteAssetData in spriteAssetDatas)
		{
			var sprite = spriteAssetData.GetSprite(name);
			if (sprite != null)
				return sprite;
		}
		
		Debug.LogErrorFormat("Cant find sprite {0}", name);
		return null;
	}
	
	public Sprite FindSprite(string name, string atlasName)
	{
		// The atlas is chosen by its texture's name, not by the asset's own name.
		var spriteData = spriteAssetDatas.Find(x => x.atlass.name == atlasName);

		if (spriteData == null)
		{
			Debug.LogErrorFormat("Cant find sprite data base {0}", atlasName);
			return null;
		}

		var sprite = spriteData.GetSprite(name);
		if (sprite != null)
			return sprite;

		Debug.LogErrorFormat("Cant find sprite {0}", name);
		return null;
	}
}
