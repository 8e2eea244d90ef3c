/*
 * Holds advertisement reward entries and an icon in a ScriptableObject asset. Source reports
 * Supersonic no matter what the asset contains.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "AdvertisementSettings", menuName = "Settings/Advertisement Settings")]
public class AdvertisementSettings : ScriptableObject
{
	[System.Serializable]
	public struct AdvertisementSettingsItem
	{
		public RewardType type;
		public int value;
		public int time;
	}

	public Sprite icon;
	public List<AdvertisementSettingsItem> advertisementSettings = new List<AdvertisementSettingsItem>();

	public AdvertisementSource Source
	{
		get { return AdvertisementSource.Supersonic; }
	}

	/// <summary>
	/// Indexes the list by the enum's integer value, so entry 0 must describe the first PlayType,
	/// entry 1 the next, and so on; an index past the end throws.
	/// </summary>
	public int GetTime(PlayType type)
	{
		return advertisementSettings[(int) type].time;
	}
}
