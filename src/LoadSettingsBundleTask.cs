/*
 * A startup bundle task that, after the whole initial run completes, reapplies the current
 * language by switching to it again.
 */
using DG.Tweening;
using UnityEngine;


public class LoadSettingsBundleTask : LoadInitialBundleTask
{
	public LoadSettingsBundleTask(string bundleName)
		: base(bundleName)
	{
		
	}

	public override void DoPostAction()
	{
		base.DoPostAction();

		var lang = Language.CurrentLanguage();

		Language.SwitchLanguage(lang);
	}
}
