/*
 * Builds one load task per location bundle from the LocationAssetManager parts, runs the tasks,
 * and reports when every one has completed. Bundle names get the loader's variant appended, and
 * parts that share a name are merged into one task. The two LoadAssetsToScene overloads differ
 * only in how tasks are chosen: one uses the quest chapter's location index, the other an explicit
 * chapter number. Bundle-load events re-run unfinished tasks. On completion, post actions run, for
 * example preloading the next bundle. The tasks are then cleared, the handler is detached and the
 * callback receives true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// Управляет процессом загрузки бандлов локаций.
/// Создает задачи на загрузку по частям локации из LocationAssetManager
/// и помещает загруженные спрайты в их SpriteRenderer-ы.
/// </summary>
#region LocationBundlesController

public class LocationBundlesController
{
	// выборка для поиска совпадений с бандлом default
	private static readonly Regex _locBundleDefault = new Regex("loc([\\d]*)def");
	
	// выборка для поиска совпадений с бандлом repaired
	private static readonly Regex _locBundleRepaired = new Regex("loc([\\d]*)rep");
		
	/// <summary>
	/// Keys are the names with the variant appended, which must match the names the loader reports
	/// in OnAssetBundleLoad.
	/// </summary>
	private Dictionary<string, BaseBundleAssetTask> _tasksDict = new Dictionary<string, BaseBundleAssetTask>();

	private bool _bundlesLoading;
	
	private Action<bool> _assetsLoadCallback;


	/// <summary>
	/// Chooses tasks by the current quest chapter's location index.
	/// </summary>
	public void LoadAssetsToScene(Action assetsStartLoadCallback, Action<bool> assetsLoadCallback)
	{
		if (!MonoSingleton<AssetBundlesLoader>.HasInstance)
		{
			MonoSingleton<AssetBundlesLoader>.CreateInstance(true);
		}
		MonoSingleton<AssetBundlesLoader>.Instance.OnAssetBundleLoad += this.OnAssetBundleLoad;
		this._bundlesLoading = true;
		this._assetsLoadCallback = assetsLoadCallback;
		this.CreateTasks();
		// The start callback fires only if some task reports an uncached bundle.
		if (this._tasksDict.Values.Any((BaseBundleAssetTask x) => x.IsLoadingScreenRequeired()))
		{
			assetsStartLoadCallback();
		}
		// When every task finishes synchronously, the load callback runs before this method
		// returns.
		this.DoTasks();
	}
	
	/// <summary>
	/// Chooses tasks by the chapter number passed in, so only that chapter's repaired bundle is
	/// actually loaded.
	/// </summary>
	public void LoadAssetsToScene(Action assetsStartLoadCallback, Action<bool> assetsLoadCallback, int currentChapter)
	{
		if (!MonoSingleton<AssetBundlesLoader>.HasInstance)
		{
			MonoSingleton<AssetBundlesLoader>.CreateInstance(true);
		}
		MonoSingleton<AssetBundlesLoader>.Instance.OnAssetBundleLoad += this.OnAssetBundleLoad;
		this._bundlesLoading = true;
		this._assetsLoadCallback = assetsLoadCallback;
		this.CreateTasks(currentChapter);
		if (this._tasksDict.Values.Any((BaseBundleAssetTask x) => x.IsLoadingScreenRequeired()))
		{
			assetsStartLoadCallback();
		}
		this.DoTasks();
	}

	/// <summary>
	/// Counts only real loading tasks. Three location tasks with one finished give "1/3", and empty
	/// or preload tasks are left out of both numbers.
	/// </summary>
	public string GetProgressString()
	{
		int locationTasksCount = 0;
		int completedCount = 0;
		foreach (BaseBundleAssetTask baseBundleAssetTask in this._tasksDict.Values)
		{
			if (baseBundleAssetTask is LoadLocationAssetsTask)
			{
				locationTasksCount++;
				if (baseBundleAssetTask.IsCompleted)
				{
					completedCount++;
				}
			}
		}
		return string.Format("{0}/{1}", completedCount, locationTasksCount);
	}

	/// <summary>
	/// Averages loader progress over real loading tasks only. With none, as after completion, it
	/// returns 1.
	/// </summary>
	public float GetProgressValue()
	{
		int locationTasksCount = 0;
		float progressSum = 0f;
		foreach (BaseBundleAssetTask baseBundleAssetTask in this._tasksDict.Values)
		{
			if (baseBundleAssetTask is LoadLocationAssetsTask)
			{
				locationTasksCount++;
				progressSum += MonoSingleton<AssetBundlesLoader>.Instance.GetBundleLoadingProgress(baseBundleAssetTask.BundleName);
			}
		}
		return (locationTasksCount <= 0) ? 1f : (progressSum / locationTasksCount);
	}
	
	/// <summary>
	/// Unlike the progress methods, this sums sizes over every task, including ones that load
	/// nothing.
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

	/// <summary>
	/// Ищет соответствие названий ассетов и бандлов и создает задачи на их загрузку
	/// </summary>
	private void CreateTasks()
	{
		// Clearing first means that without a LocationAssetManager the dictionary stays empty, and
		// DoTasks then completes the run at once.
		this._tasksDict.Clear();

		if (LocationAssetManager.Instance != null)
		{
			foreach (var part in LocationAssetManager.Instance.locationParts)
			{
				string bundleName = part.bundleName;
				bundleName = MonoSingleton<AssetBundlesLoader>.Instance.AppendVariantName(bundleName);
				
				BaseBundleAssetTask task;
				// Several parts with the same bundle share one task, and each part is added to it.
				if (!this._tasksDict.ContainsKey(bundleName))
				{
					task = this.CreateTask(bundleName);
					this._tasksDict.Add(bundleName, task);
				}
				else
				{
					task = this._tasksDict[bundleName];
				}

				task.AddLocationAsset(part);
			}
		}
	}
	
	private void CreateTasks(int currentChapter)
	{
		this._tasksDict.Clear();

		if (LocationAssetManager.Instance != null)
		{
			Debug.Log("Use LocationAssetManager");
			
			foreach (var part in LocationAssetManager.Instance.locationParts)
			{
				string bundleName = part.bundleName;
				bundleName = MonoSingleton<AssetBundlesLoader>.Instance.AppendVariantName(bundleName);
				
				BaseBundleAssetTask task;
				if (!this._tasksDict.ContainsKey(bundleName))
				{
					task = this.CreateTask(bundleName, currentChapter);
					this._tasksDict.Add(bundleName, task);
				}
				else
				{
					task = this._tasksDict[bundleName];
				}

				task.AddLocationAsset(part);
			}
		}
	}

	private void DoTasks()
	{
		foreach (BaseBundleAssetTask baseBundleAssetTask in this._tasksDict.Values)
		{
			baseBundleAssetTask.Do();
		}
		this.CheckAllTasksCompleted();
	}

	/// <summary>
	/// Проверяет статус задач и выполняет постдействие
	/// </summary>
	private void CheckAllTasksCompleted()
	{
		if (!this._bundlesLoading)
		{
			return;
		}
		// Any over an empty dictionary is false, so an empty run counts as complete.
		if (!this._tasksDict.Values.Any((BaseBundleAssetTask x) => !x.IsCompleted))
		{
			foreach (BaseBundleAssetTask baseBundleAssetTask in this._tasksDict.Values)
			{
				baseBundleAssetTask.DoPostAction();
			}
			// After clearing, later events find no task, and the progress methods fall back to 1
			// and "0/0".
			this._tasksDict.Clear();
			this._bundlesLoading = false;
			MonoSingleton<AssetBundlesLoader>.Instance.OnAssetBundleLoad -= this.OnAssetBundleLoad;
			this._assetsLoadCallback(true);
		}
	}

	private void OnAssetBundleLoad(string bundleName)
	{
		// Events for other bundles, or for tasks already done, only re-check completion.
		if (this._tasksDict.ContainsKey(bundleName) && !this._tasksDict[bundleName].IsCompleted)
		{
			this._tasksDict[bundleName].Do();
		}
		this.CheckAllTasksCompleted();
	}
	
	/// <summary>
	/// Создает задачу в зависимости от имени бандла и индекса текущей локации
	/// </summary>
	/// <returns>
	/// соответствующая загрузчику задача
	/// </returns>
	private BaseBundleAssetTask CreateTask(string bundleName)
	{
		// With current location index 2: "loc1def" becomes an empty task because 1 < 2. "loc2rep"
		// is loaded, "loc3rep" is preloaded because 3 == 2 + 1, and "loc4rep" becomes empty.
		// "loc3def" falls through to a full load.
		var matchDefault = _locBundleDefault.Match(bundleName);
		if (matchDefault.Success)
		{
			int numberPartLocation = int.Parse(matchDefault.Groups[1].Value);

			if (numberPartLocation < GetCurrentLocationIndex())
			{
				return new EmptyLocationAssetTask(bundleName);
			}
		}
		
		// Default bundles at or above the current index reach this point too, but they do not
		// match the repaired pattern and end as full loads.
		var matchRepaired = _locBundleRepaired.Match(bundleName);
		if (matchRepaired.Success)
		{
			int numberPartLocation = int.Parse(matchRepaired.Groups[1].Value);

			if (numberPartLocation > GetCurrentLocationIndex() + 1)
			{
				return new EmptyLocationAssetTask(bundleName);
			}

			if (numberPartLocation == GetCurrentLocationIndex() + 1)
			{
				return new PreloadLocationAssetTask(bundleName);
			}
		}

		return new LoadLocationAssetsTask(bundleName);
	}
	
	private BaseBundleAssetTask CreateTask(string bundleName, int currentChapterIndex)
	{
		// With chapter 2, only a name matching "loc2rep" is loaded, and default bundles and other
		// repaired numbers all become empty tasks.
		var matchRepaired = _locBundleRepaired.Match(bundleName);
		if (matchRepaired.Success)
		{
			int numberPartLocation = int.Parse(matchRepaired.Groups[1].Value);

			if (numberPartLocation == currentChapterIndex)
			{
				return new LoadLocationAssetsTask(bundleName);
			}
		}

		return new EmptyLocationAssetTask(bundleName);
	}
	
	/// <summary>
	/// Assumes QuestSystem has an instance and a current chapter. It is read again for each
	/// comparison.
	/// </summary>
	private int GetCurrentLocationIndex()
	{
		var chapter = MonoSingleton<Assets.Scripts.Quests.QuestSystem>.Instance.GetCurrentChapter();
		return chapter.LocationIndex;
	}
}

#endregion
