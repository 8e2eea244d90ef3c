/*
 * Task for a plain bundle. Do completes at once if the bundle is already loaded. Otherwise it
 * starts the load, and completion happens when the controller calls Do again after that bundle's
 * load event.
 */
using UnityEngine;

public class LoadInitialBundleTask : BaseBundleAssetTask
{
	public LoadInitialBundleTask(string bundleName)
		: base(bundleName)
	{
		
	}

	public override bool IsLoadingScreenRequeired()
	{
		// A loading screen is asked for only when the bundle is not in the loader's cache.
		return !MonoSingleton<AssetBundlesLoader>.Instance.IsBundleCached(BundleName);
	}

	public override void Do()
	{
		if (MonoSingleton<AssetBundlesLoader>.Instance.IsAssetBundleLoaded(BundleName))
		{
			IsCompleted = true;
			return;
		}
        
		MonoSingleton<AssetBundlesLoader>.Instance.LoadAssetBundle(BundleName, true);
	}
}
