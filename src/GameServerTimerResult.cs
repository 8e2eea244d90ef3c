/// <summary>
/// Pairs a GameServerTimerStatus with an integer value.
/// </summary>
public struct GameServerTimerResult
{
    public GameServerTimerStatus status;
    public int value;
}
