using UnityEngine;

/// <summary>
/// При создании задачи выгружает уже загруженный бандл,
/// после чего загружает его заново
/// </summary>
public class ReloadBundleAssetTask : BaseBundleAssetTask
{
	public ReloadBundleAssetTask(string bundleName)
			: base(bundleName)
	{
		if (MonoSingleton<AssetBundlesLoader>.Instance.IsAssetBundleLoaded(bundleName))
		{
			MonoSingleton<AssetBundlesLoader>.Instance.UnloadAssetBundle(bundleName, true);
		}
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
