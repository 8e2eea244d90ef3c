/// <summary>
/// The eight compass directions a character can be turned to (MovementController.SetDirection
/// and the cutscene "direction" parameter take their int value; -1 keeps the current facing).
/// Numbered clockwise from south.
/// </summary>
public enum AgentDirections
{
    DIRECTION_S,
    DIRECTION_SW,
    DIRECTION_W,
    DIRECTION_NW,
    DIRECTION_N,
    DIRECTION_NE,
    DIRECTION_E,
    DIRECTION_SE
}
