/*
 * Removes the sprites from every renderer listed in the task's parts, unloads the bundle if it is
 * loaded, and completes within the same Do call.
 */
using UnityEngine;

public class UnloadLocationAssetTask : BaseBundleAssetTask
{
	public UnloadLocationAssetTask(string bundleName)
		: base(bundleName)
	{
            
	}

	public override void Do()
	{
		// Renderers are cleared before the unload, so none is left showing a sprite from the
		// unloaded bundle.
		for (int i = 0; i < _locationAssets.Count; i++)
		{
			var locationAssetInfo = _locationAssets[i];
			for (int j = 0; j < locationAssetInfo.atlases.Count; j++)
			{
				var atlas = locationAssetInfo.atlases[j];
				for (var k = 0; k < atlas.assets.Count; k++)
				{
					var sprite =
						atlas.assets[k].spriteRenderers;
					for (var l = 0; l < sprite.Count; l++)
					{
						sprite[l].sprite = null;
					}
				}
			}
		}
        
		if (MonoSingleton<AssetBundlesLoader>.Instance.IsAssetBundleLoaded(BundleName))
		{
			MonoSingleton<AssetBundlesLoader>.Instance.UnloadAssetBundle(BundleName, false);
		}
		// The task completes even when the bundle was not loaded to begin with.
		IsCompleted = true;
	}
}
