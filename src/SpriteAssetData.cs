/*
 * Asset holding an atlas texture and the sprites cut from it, looked up by sprite name.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Указывается из корневого объекта(загрузчика финальной цепочки) каждого бандла. 
/// </summary>
[CreateAssetMenu(menuName = "Location/SpriteAssetData")]
public class SpriteAssetData : ScriptableObject
{
	public Texture atlass;

	[SerializeField]
	protected List<Sprite> m_Sprites = new List<Sprite>();

	public Sprite GetSprite(string name)
	{
		// A linear search that returns the first sprite with that name, or null when there is
		// none.
		var finded = m_Sprites.Find(x => x.name == name); 
		return finded;
	}

	public void AddSprite(Sprite sprite)
	{
		// Duplicate names are not checked, so GetSprite only ever returns the first of them.
		m_Sprites.Add(sprite);
	}

}
