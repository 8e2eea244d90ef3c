/*
 * Base for one bundle's step in a load or unload run. The controller calls Do, possibly again
 * after each bundle-load event, until IsCompleted is true, and then calls DoPostAction once all
 * tasks are complete. Location parts attached to the task tell subclasses which renderers to fill
 * or clear.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Набор задач, которые контролирует LocationBundlesController 
/// в процессе загрузки/выгрузки игровых ассетов
/// </summary>
#region BundleAssetTask

public abstract class BaseBundleAssetTask
{
	public string BundleName { get; private set; }
	
	/// <summary>
	/// Only subclasses set this, and the controllers read it to decide when the whole run is
	/// finished.
	/// </summary>
	public bool IsCompleted { get; protected set; }

	protected List<LocationAssetManager.LocationPart> _locationAssets = new List<LocationAssetManager.LocationPart>();
	
	public BaseBundleAssetTask(string bundleName)
	{
		this.BundleName = bundleName;
	}

	public void AddLocationAsset(LocationAssetManager.LocationPart locationAsset)
	{
		_locationAssets.Add(locationAsset);
	}

	/// <summary>
	/// Replaces the list reference instead of appending to it, so parts added earlier are dropped
	/// and the caller's list is shared with the task.
	/// </summary>
	public void AddLocationAssets(List<LocationAssetManager.LocationPart> locationAssets)
	{
		this._locationAssets = locationAssets;
	}
	
	public abstract void Do();

	/// <summary>
	/// By default a task never asks the caller to show a loading screen.
	/// </summary>
	public virtual bool IsLoadingScreenRequeired()
	{
		return false;
	}

	public virtual void DoPostAction()
	{
		
	}
}

#endregion
