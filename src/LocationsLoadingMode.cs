/// <summary>
/// Loading-screen mode for location bundles: texts come from the Common language table and progress
/// from the game controller's Locations, shown as loaded over total megabytes, so progress 0.5 of
/// 3145728 bytes reads as a tab then "1.5 Mb/ 3.0Mb".
/// </summary>
public class LocationsLoadingMode : BaseLoadingMode
{
    public override string GetLoadingEndAnimationText()
    {
        return Language.Get("LoadingScreen.LocationsLoading", "Common");
    }

    public override string GetLoadingStartAnimationText()
    {
        return Language.Get("LoadingScreen.LocationsLoading...", "Common");
    }

    public override float GetProgressValue()
    {
        return MonoSingleton<GameController>.Instance.Locations.GetLoadingProgressValue();
    }

    public override string GetProgressText()
    {
        int totalSize = MonoSingleton<GameController>.Instance.Locations.GetBundlesTotalSize();
        float progress = MonoSingleton<GameController>.Instance.Locations.GetLoadingProgressValue();

        return string.Format("\t{0,-4:N1}Mb/{1,4:N1}Mb", (progress * totalSize) / 1048576f, totalSize / 1048576f);
    }
}
