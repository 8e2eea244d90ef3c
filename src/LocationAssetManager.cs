/*
 * Scene component describing where location sprites go. Each part names a bundle, each atlas
 * within it names a sprite atlas, and each sprite entry lists the SpriteRenderers that receive
 * that sprite. It exposes itself through a static Instance, set in Awake and cleared in OnDestroy,
 * and the bundle controllers read locationParts from it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LocationAssetManager : MonoBehaviour
{
	[Serializable]
	public struct LocationSprites
	{
		public string spritePath;
		public List<SpriteRenderer> spriteRenderers;
	}

	[Serializable]
	public struct LocationSpritesAtlas
	{
		public string spriteAtlasName;
		public List<LocationSprites> assets;
	}
	
	[Serializable]
	public struct LocationPart
	{
		public string bundleName;
		public List<LocationSpritesAtlas> atlases;
	}
	
	
	public static LocationAssetManager Instance;

	public List<LocationPart> locationParts = new List<LocationPart>();


	/// <summary>
	/// The parts are structs, so when no bundle name matches, Find returns a default part with a
	/// null name and null atlases.
	/// </summary>
	public LocationPart GetPart(string bundleName)
	{
		return locationParts.Find(x => x.bundleName == bundleName);
	}
	
	void Awake()
	{
		Instance = this;
	}

	private void OnDestroy()
	{
		Instance = null;
	}
}
