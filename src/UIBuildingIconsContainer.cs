/*
 * Keeps at most one icon per building name and creates each icon from the prefab for the requested
 * type under iconsRoot. Adding an icon of the same type for a building that already has one
 * changes nothing. A different type replaces the old icon: the new one is attached and stored
 * before the old one is destroyed. Removing destroys the icon and forgets it. The press arrow is a
 * separate single icon that is attached to a building interaction or detached.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIBuildingIconsContainer : MonoBehaviour
{
	public UIBuildingIconBuildingState buildingStatePrefab;
	public UIBuildingIconWaitingForButtonState waitingForButtonStatePrefab;

	public Transform iconsRoot;

    public UIBuildingArrowIcon buildingArrowIcon;

    /// <summary>
    /// Keyed by building name, so buildings that share a name share one slot.
    /// </summary>
    private readonly Dictionary<string, UIBuildingIconBase> _icons = new Dictionary<string, UIBuildingIconBase>();
	private Dictionary<BuildingIconType, UIBuildingIconBase> _prefabs;

	private void Awake()
    {
		// Filled in Awake, so adding icons before Awake runs fails on a null dictionary.
		_prefabs = new Dictionary<BuildingIconType, UIBuildingIconBase>
		{
			{BuildingIconType.BuildingState, buildingStatePrefab},
			{BuildingIconType.WaitingForButton, waitingForButtonStatePrefab}
		};
	}

	public void AddBuildingIcon(Building building, BuildingIconType type)
	{
		
		string name = building.buildingName;

		if (_icons.ContainsKey(name))
		{
			var oldIcon = _icons[name];

			if (type != oldIcon.GetIconType())
			{
				var icon = CreateBuildingIcon(type);

				icon.AttachToBuilding(building);

				_icons[name] = icon;

				DestoryBuildingIcon(oldIcon);
			}
		}
		else
		{
			var icon = CreateBuildingIcon(type);

			icon.AttachToBuilding(building);

			_icons.Add(name, icon);
		}
	}

	public void RemoveBuildingIcon(Building building)
	{
		string name = building.buildingName;

		if (_icons.ContainsKey(name))
		{
			var icon = _icons[name];
			_icons.Remove(name);

			DestoryBuildingIcon(icon);
		}
	}


    public void ShowPressArrow(BuildingInteract buildingInteract = null)
    {
        buildingArrowIcon.AttachToBuildingInteract(buildingInteract);
    }
    /// <summary>
    /// The argument is ignored; the arrow is detached whatever is passed.
    /// </summary>
    public void HidePressArrow(BuildingInteract buildingInteract = null)
    {
        buildingArrowIcon.DetachIcon();
    }


    private UIBuildingIconBase CreateBuildingIcon(BuildingIconType type)
	{
		// A type that has no entry in _prefabs throws KeyNotFoundException here.
		var icon = Instantiate(_prefabs[type].gameObject).GetComponent<UIBuildingIconBase>();

		icon.transform.SetParent(iconsRoot, false);
		// Turning iconsRoot off and on again after adding a child makes its components go through
		// disable and enable again.
		MakeDirtyIconsRoot();

		// The icon positions itself relative to this container's RectTransform; the value is null
		// if this object has none.
		icon.parentRectTransform = transform as RectTransform;

		return icon;
	}

	private void DestoryBuildingIcon(UIBuildingIconBase icon)
	{
		Destroy(icon.gameObject);
	}

	private void MakeDirtyIconsRoot()
	{
		iconsRoot.gameObject.SetActive(false);
		iconsRoot.gameObject.SetActive(true);
	}
}
