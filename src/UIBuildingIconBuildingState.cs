/*
 * Construction-progress icon whose bar fills as the parent quest's remaining time drops.
 */
using Assets.Scripts.Quests;
using UnityEngine;
using UnityEngine.UI;

public class UIBuildingIconBuildingState : UIBuildingIconBase
{
	public Image progressBarImage;
	public float minValue = 0.05f;

	protected override void UpdateState()
	{
		base.UpdateState();

		Quest quest = _parent.Parent;
		// With 30 of 120 units remaining, value is 1 - 0.25 = 0.75; the clamp always leaves at
		// least minValue showing.
		float value = 1.0f - (float)quest.GetRemainingTime() / quest.DurationTotal;
		progressBarImage.fillAmount = Mathf.Clamp(value, minValue, 1);
	}

	public override BuildingIconType GetIconType()
	{
		return BuildingIconType.BuildingState;
	}
}
