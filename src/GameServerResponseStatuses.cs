/// <summary>
/// Response status strings, plus a mismatch error code of 100.
/// </summary>
public static class GameServerResponseStatuses
{
    public const string STATUS_OK = "ok";
    public const string STATUS_ERROR = "error";
    public const string STATUS_WWW_ERROR = "WWWerror";
    
    public const int MISMATCH_ERROR_CODE = 100;
}
