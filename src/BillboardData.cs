/*
 * Holds billboard entries in a settings asset. Each entry pairs a type and sprite with
 * per-platform link strings, and the lookup returns only entries of one type that are flagged
 * available.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "BillboardSettings", menuName = "Settings/Billboard Settings")]
public class BillboardSettings : ScriptableObject
{
	public List<BillboardData> bannerItems;

	public List<BillboardData> GetBillboardDataByType(BillboardType type)
	{
		// FindAll builds a new list on each call, and that list is empty, not null, when nothing
		// matches.
		return bannerItems.FindAll(d => d.bannerType == type && d.isAvailableNow);
	}
}

[System.Serializable]
public class BillboardData
{
	public string id;
	public bool isAvailableNow;
	public BillboardType bannerType;
	public BillboardSprites sprite;
	public string androidLink;
	public string iosLink;
	public string webGLLink;
}
