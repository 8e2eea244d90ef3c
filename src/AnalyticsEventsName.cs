/// <summary>
/// Holds analytics event name strings; as const fields, their values are compiled into the calling
/// code, so changing one requires rebuilding those callers.
/// </summary>
public static class AnalyticsEventsName
{
    public const string BUY_IAP = "Buy IAP";
    public const string BALANCE = "balance";
    public const string LEVEL_ATTEMPS = "level_attempts";
    public const string REWARD = "reward";
    public const string FB_CONNECT = "fb_connect";
    public const string FB_DISCONNECT = "fb_disconnect";
    public const string RATE_APP = "rate_app";
    public const string SHOW_AD = "ad";
}
