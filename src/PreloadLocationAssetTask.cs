/*
 * Marks itself complete on Do so it never delays the controller. In its post action it starts
 * loading the bundle if it is neither loaded nor cached.
 */
using UnityEngine;

public class PreloadLocationAssetTask : BaseBundleAssetTask
{
	public PreloadLocationAssetTask(string bundleName)
		: base(bundleName)
	{
	}

	public override void Do()
	{
		IsCompleted = true;
	}

	public override void DoPostAction()
	{
		var loader = MonoSingleton<AssetBundlesLoader>.Instance;
		if (!loader.IsAssetBundleLoaded(BundleName) && !loader.IsBundleCached(BundleName))
		{
			loader.LoadAssetBundle(BundleName, false);
		}
	}
}
