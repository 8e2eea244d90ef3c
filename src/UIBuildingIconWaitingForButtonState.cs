/// <summary>
/// Building icon with no extra behaviour, reported as the waiting-for-button type.
/// </summary>
public class UIBuildingIconWaitingForButtonState : UIBuildingIconBase
{
    public override BuildingIconType GetIconType()
    {
        return BuildingIconType.WaitingForButton;
    }
}
