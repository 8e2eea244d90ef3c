/*
 * Loads a location bundle and, once it is loaded, assigns its sprites to the scene SpriteRenderers
 * listed in the task's location parts. Do completes immediately when the loader has bundles
 * disabled. If the bundle is already loaded, Do fills the renderers and completes. Otherwise it
 * starts loading, and a later Do call after the load event does the filling.
 */
using UnityEngine;

public class LoadLocationAssetsTask : BaseBundleAssetTask
{
	public LoadLocationAssetsTask(string bundleName)
		: base(bundleName)
	{
	}

	public override bool IsLoadingScreenRequeired()
	{
		return !MonoSingleton<AssetBundlesLoader>.Instance.IsBundleCached(BundleName);
	}
	
	public override void Do()
	{
		if (MonoSingleton<AssetBundlesLoader>.Instance.IsBundlesDisabled())
		{
			IsCompleted = true;
			return;
		}
		
		if (MonoSingleton<AssetBundlesLoader>.Instance.IsAssetBundleLoaded(BundleName))
		{
			// PutGameObjects sets IsCompleted, so this branch needs no flag of its own.
			this.PutGameObjects();
			return;
		}
        
		MonoSingleton<AssetBundlesLoader>.Instance.LoadAssetBundle(BundleName, true);
	}

	/// <summary>
	/// Walks parts, then atlases, then sprite entries, then renderers. An atlas or sprite that
	/// cannot be found is logged and skipped, and only its renderers are left untouched.
	/// </summary>
	private void PutGameObjects()
	{
		for (int i = 0; i < _locationAssets.Count; i++)
		{
			var part = _locationAssets[i];
			for (int j = 0; j < part.atlases.Count; j++)
			{
				var atlas = part.atlases[j];
				
				var atlasAsset =
					MonoSingleton<AssetBundlesLoader>.Instance.GetLocationAtlasAsset<SpriteAssetData>(BundleName,
						atlas.spriteAtlasName);

				if (atlasAsset == null)
				{
					Debug.LogErrorFormat("{0}/{1} is null", BundleName, atlas.spriteAtlasName);
					continue;
				}
				
				for (var k = 0; k < atlas.assets.Count; k++)
				{
					string spritePath;

					var sprite = atlas.assets[k];
					spritePath = sprite.spritePath;

					// The lookup matches a sprite whose name equals spritePath.
					Sprite sprAsset = atlasAsset.GetSprite(spritePath);
					if (sprAsset == null)
					{
						Debug.LogErrorFormat("{0}/{1}/{2} is null", BundleName, atlas.spriteAtlasName, spritePath);
						continue;
					}

					var sprRenderers = atlas.assets[k].spriteRenderers;
					
					for (var l = 0; l < sprRenderers.Count; l++)
					{
						sprRenderers[l].sprite = sprAsset;
					}
				}
			}
		}


		// The task counts as complete even when some atlases or sprites were missing.
		IsCompleted = true;
	}
}
