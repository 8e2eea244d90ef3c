/// <summary>
/// Handles receiving a push notification and the success or error of getting a push token.
/// </summary>
public interface IRemoteNotificationsEventHandler
{

    void OnPNReceived();

    void OnPNTokenReceived(string pushToken);

    void OnPNTokenError(string error);
}
