/// <summary>
/// Two icon modes for a building: building state or waiting for a button.
/// </summary>
public enum BuildingIconType
{
    BuildingState,
    WaitingForButton
}
