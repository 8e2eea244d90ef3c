/// <summary>
/// Advertisement position
/// </summary>
public enum IronSourceBannerPosition
{
    TOP = 1,
    BOTTOM = 2,
}

/// <summary>
/// Advertisement size
/// </summary>
public enum IronSourceBannerSize
{
    BANNER = 1,
    LARGE_BANNER,
    RECTANGLE_BANNER,
    [System.Obsolete]
    TABLET_BANNER,
    SMART_BANNER,
}
