/// <summary>
/// Timer status; the default zero value is NotConnected.
/// </summary>
public enum GameServerTimerStatus
{
    NotConnected,
    Reliable,
    NotReliable
}
