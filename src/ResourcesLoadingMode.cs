/// <summary>
/// Loading-screen mode for resource bundles, reading progress and total size from the SceneLoader;
/// the loaded size is left-aligned and the total right-aligned in four characters, so 0.25 of
/// 2097152 bytes gives a tab then "0.5 Mb/ 2.0Mb".
/// </summary>
public class ResourcesLoadingMode : BaseLoadingMode
{
    public override string GetLoadingEndAnimationText()
    {
        return Language.Get("LoadingScreen.ResourcesLoading", "Common");
    }

    public override string GetLoadingStartAnimationText()
    {
        return Language.Get("LoadingScreen.ResourcesLoading...", "Common");
    }

    public override float GetProgressValue()
    {
        return MonoSingleton<SceneLoader>.Instance.GetBundlesLoadingProgressValue();
    }

    public override string GetProgressText()
    {
        int totalSize = MonoSingleton<SceneLoader>.Instance.GetBundlesTotalSize();
        float progress = MonoSingleton<SceneLoader>.Instance.GetBundlesLoadingProgressValue();

        return string.Format("\t{0,-4:N1}Mb/{1,4:N1}Mb", (progress * totalSize) / 1048576f, totalSize / 1048576f);
    }
}
