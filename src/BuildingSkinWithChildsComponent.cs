/*
 * Forwards a skin change to every listed child component and keeps its own object active while
 * they run; OnComplete then sets its active state to the stored value. With onlyActivate set, a
 * request to turn the skin off is ignored entirely.
 */
using UnityEngine;

public class BuildingSkinWithChildsComponent : BuildingSkinComponent
{
	public bool onlyActivate;

	[Tooltip("Components type of BuildingSkinChildItem (BuildingSkinHideChildItem etc.)")]
	public BuildingSkinComponent[] buildingSkinChildItems;

	private bool _value;

	public override void ForceSetSkin(bool value)
	{
		_value = value;
		base.ForceSetSkin(value);
	}

	public override void SetSkin(bool value, BuildingTransitionType type)
	{
		if (!onlyActivate || value)
		{
			_value = value;
			base.gameObject.SetActive(value: true);
			for (int i = 0; i < buildingSkinChildItems.Length; i++)
			{
				buildingSkinChildItems[i].SetSkin(value, type);
			}
		}
	}

	public override void OnComplete()
	{
		base.gameObject.SetActive(_value);
	}
}
