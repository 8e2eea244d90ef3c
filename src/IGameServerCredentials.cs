/// <summary>
/// For each auth type, reports whether the caller is authorized and supplies its authorization
/// string.
/// </summary>
public interface IGameServerCredentials
{
    bool IsAuthorized(GameServerAuthType authType);
    string GetAuthorizationString(GameServerAuthType authType);
}
