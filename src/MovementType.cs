/// <summary>
/// How a building animation moves its objects: To plays toward the authored target (colour,
/// position, scale...), otherwise back to the start values; Marinated first puts the child items
/// at their start positions and then moves them to the end.
/// </summary>
public enum MovementType
{
    To,
    Marinated
}
