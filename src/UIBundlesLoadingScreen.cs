/*
 * Loading window whose label shows the location controller's loading progress string, refreshed by
 * an updater that runs only while the window is open.
 */
using TMPro;

public class UIBundlesLoadingScreen : UIBaseWindow
{
	public TMP_Text progressTextElement;

	public UIUpdater progressTextUpdater;

	public override void OpenWindow()
	{
		progressTextUpdater.StartUpdater(UpdateProgressText, 0f);
		base.OpenWindow();
	}

	public override void CloseWindow()
	{
		progressTextUpdater.StopUpdater();
		base.CloseWindow();
	}

	private void UpdateProgressText()
	{
		LocationController locations = MonoSingleton<GameController>.Instance.Locations;
		// While no location controller exists, the refresh is skipped and the last text stays.
		if (locations != null)
		{
			progressTextElement.text = locations.GetLoadingProgressString();
		}
	}
}
