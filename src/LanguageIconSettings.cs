/*
 * Maps each language code to the sprite used as its icon in an editable asset list.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Language/LanguageIconSettings")]
public class LanguageIconSettings : ScriptableObject
{
	[System.Serializable]
	public struct LanguageIcon
	{
		public LanguageCode code;
		public Sprite icon;
	}

	public List<LanguageIcon> icons = new List<LanguageIcon>();
}
