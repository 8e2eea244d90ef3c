/*
 * Abstract contract for location components that take an object loaded from a named bundle; by
 * default the asset name is the full path's file name without extension.
 */
using UnityEngine;
using System.IO;

public abstract class BaseLocationAsset : MonoBehaviour
{
	public enum LoadAssetType
	{
		GameObject,
		Sprite,
	}
	
	public string bundleName;

	public abstract bool NeedLoad();

	public abstract void PutObject(Object obj);

	public abstract string GetFullPath();

	public virtual string GetAssetName()
	{
		return Path.GetFileNameWithoutExtension(GetFullPath());
	}

	public abstract LoadAssetType GetLoadAssetType();

	public abstract void ClearObject();
}
