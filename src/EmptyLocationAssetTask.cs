/*
 * Task that marks itself complete as soon as Do runs, without touching any bundle.
 */
using UnityEngine;

public class EmptyLocationAssetTask : BaseBundleAssetTask
{
	public EmptyLocationAssetTask(string bundleName)
		: base(bundleName)
	{            
	}

	public override void Do()
	{
		IsCompleted = true;
	}
}
