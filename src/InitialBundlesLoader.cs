/*
 * Loads a fixed set of five startup bundles through AssetBundlesLoader. LoadInitialBundles creates
 * one task per bundle and calls the start callback if any task needs a loading screen. It then
 * runs Do on each task. Every later bundle-load event re-runs the matching unfinished task and
 * checks for completion. Once all tasks are complete, their post actions run, the dictionary is
 * cleared, the handler is detached and the load callback receives true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

#region InitialBundlesLoader

public class InitialBundlesLoader
{
	private bool _bundlesLoading;
	
	private Action<bool> _assetsLoadCallback;

	private Dictionary<string, BaseBundleAssetTask> _tasksDict;

	public void LoadInitialBundles(Action assetsStartLoadCallback, Action<bool> assetsLoadCallback)
	{
		// A second call while a run is still in progress is ignored, so tasks are not rebuilt and
		// the handler is not attached twice.
		if (this._bundlesLoading)
		{
			return;
		}
		if (!MonoSingleton<AssetBundlesLoader>.HasInstance)
		{
			MonoSingleton<AssetBundlesLoader>.CreateInstance(true);
		}
		MonoSingleton<AssetBundlesLoader>.Instance.OnAssetBundleLoad += this.OnAssetBundleLoad;
		this._bundlesLoading = true;
		this._assetsLoadCallback = assetsLoadCallback;
		this.CreateTasks();
		// The start callback fires only when at least one bundle is not cached, so a fully cached
		// start skips it.
		if (this._tasksDict.Values.Any((BaseBundleAssetTask x) => x.IsLoadingScreenRequeired()))
		{
			assetsStartLoadCallback();
		}
		// If every bundle is already loaded, DoTasks completes the run and invokes the load
		// callback before this method returns.
		this.DoTasks();
	}

	/// <summary>
	/// Averages the per-bundle loading progress. For example, values 1, 1, 0.5, 0 and 0 give 2.5 /
	/// 5 = 0.5. After completion the dictionary is empty, so the result is 1. It needs
	/// LoadInitialBundles to have run first, because the dictionary is only created there.
	/// </summary>
	public float GetProgressValue()
	{
		int tasksCount = 0;
		float progressSum = 0f;
		foreach (BaseBundleAssetTask baseBundleAssetTask in this._tasksDict.Values)
		{
			tasksCount++;
			progressSum += MonoSingleton<AssetBundlesLoader>.Instance.GetBundleLoadingProgress(baseBundleAssetTask.BundleName);
		}
		return (tasksCount <= 0) ? 1f : (progressSum / tasksCount);
	}
	
	/// <summary>
	/// Sums the loader's reported sizes for the current tasks and returns 0 once the run has
	/// finished and the tasks are cleared.
	/// </summary>
	public int GetBundlesTotalSize()
	{
		int totalSize = 0;
		foreach (BaseBundleAssetTask baseBundleAssetTask in this._tasksDict.Values)
		{
			totalSize += MonoSingleton<AssetBundlesLoader>.Instance.GetBundleSize(baseBundleAssetTask.BundleName);
		}
		return totalSize;
	}
	
	private void CreateTasks()
	{
		this._tasksDict = new Dictionary<string, BaseBundleAssetTask>();
		this._tasksDict.Add("commonresources", new LoadInitialBundleTask("commonresources"));
		// The two settings-type tasks reapply the current language in their post action.
		this._tasksDict.Add("settings", new LoadSettingsBundleTask("settings"));
		this._tasksDict.Add("uibundle", new LoadSettingsBundleTask("uibundle"));
		this._tasksDict.Add("characters", new LoadInitialBundleTask("characters"));
		this._tasksDict.Add("audio", new LoadInitialBundleTask("audio"));
	}

	private void CheckAllBundlesLoaded()
	{
		if (!this._bundlesLoading)
		{
			return;
		}
		// Completion is reached only when no task is left incomplete. Post actions therefore run
		// once, after every bundle is done.
		if (!this._tasksDict.Values.Any((BaseBundleAssetTask x) => !x.IsCompleted))
		{
			foreach (BaseBundleAssetTask baseBundleAssetTask in this._tasksDict.Values)
			{
				baseBundleAssetTask.DoPostAction();
			}
			// Clearing the tasks and the flag makes later events and repeated checks do nothing.
			this._tasksDict.Clear();
			this._bundlesLoading = false;
			MonoSingleton<AssetBundlesLoader>.Instance.OnAssetBundleLoad -= this.OnAssetBundleLoad;
			this._assetsLoadCallback(true);
		}
	}

	private void DoTasks()
	{
		foreach (BaseBundleAssetTask baseBundleAssetTask in this._tasksDict.Values)
		{
			baseBundleAssetTask.Do();
		}
		this.CheckAllBundlesLoaded();
	}

	private void OnAssetBundleLoad(string bundleName)
	{
		// Events for bundles outside this run, or for tasks already finished, only trigger the
		// completion check.
		if (this._tasksDict.ContainsKey(bundleName) && !this._tasksDict[bundleName].IsCompleted)
		{
			this._tasksDict[bundleName].Do();
		}
		this.CheckAllBundlesLoaded();
	}
}

#endregion
