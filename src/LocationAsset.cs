/*
 * Location slot that instantiates a prefab as a child of its own transform. The number of children
 * decides whether it still needs loading.
 */
using UnityEngine;

#region LocationAsset

public class LocationAsset : BaseLocationAsset
{
	public string assetName;

	public void PutGameObject(GameObject prefab)
	{
		Object.Instantiate<GameObject>(prefab, transform, false);
	}

	public override bool NeedLoad()
	{
		// Only an empty slot asks to be loaded, so an already filled slot is not instantiated
		// twice.
		return transform.childCount == 0;
	}

	public override void PutObject(Object obj)
	{
		Object.Instantiate(obj, transform, false);
	}

	public override string GetFullPath()
	{
		// For example, assetName "forest" gives "Assets/Prefabs/Locations/forest.prefab".
		return "Assets/Prefabs/Locations/" + this.assetName + ".prefab";
	}

	public override BaseLocationAsset.LoadAssetType GetLoadAssetType()
	{
		return BaseLocationAsset.LoadAssetType.GameObject;
	}

	public override void ClearObject()
	{
		if (transform.childCount > 0)
		{
			// Removes only the first child. Destroy takes effect at the end of the frame, so
			// childCount does not drop until then.
			Transform child = transform.GetChild(0);
			Destroy(child.gameObject);
		}
	}
}

#endregion
