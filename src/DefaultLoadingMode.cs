/// <summary>
/// Default loading mode: both animation texts come from the "Common" localization table, progress
/// comes from the scene loader, and the progress text stays empty.
/// </summary>
public class DefaultLoadingMode : BaseLoadingMode
{
	public override string GetLoadingEndAnimationText()
	{
		return Language.Get("LoadingScreen.Loading", "Common");
	}

	public override string GetLoadingStartAnimationText()
	{
		return Language.Get("LoadingScreen.Loading...", "Common");
	}

	public override float GetProgressValue()
	{
		return SceneLoader.GetSceneLoadingProgressValue();
	}

	public override string GetProgressText()
	{
		return string.Empty;
	}
}
