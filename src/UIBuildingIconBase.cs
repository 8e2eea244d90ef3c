/// <summary>
/// Screen icon pinned to a building's icon attach point with zero offset. A click is forwarded to
/// the building's own click handler, and each subclass reports its icon type.
/// </summary>
public abstract class UIBuildingIconBase : UIMapAttachedElement
{
    protected Building _parent;

    public abstract BuildingIconType GetIconType();

    public void AttachToBuilding(Building building)
    {
        _parent = building;
        SetTarget(building.Object.iconAttachPoint, UnityEngine.Vector3.zero);
    }

    public void OnIconClick()
    {
        _parent.OnBuildingClick();
    }
}
