/*
 * Item search step that targets the collect panel slot for id; the booster overload picks a
 * booster button rect.
 */
namespace Match3Engine.NewFUE {
	using System;
	using UnityEngine;

	[Serializable]
	public class FUESearchTaskPanelStepData : FUESearchItemStepData {
		public int id;

		public override Vector2 GetPosition() {
			try {
				Vector3 localPos = (Vector3)HUDController.GetCollectPanelSlotPos(id);
				return localPos;
			} catch {
				string s = LevelLoadController.Match3Type + " " + LevelLoadController.QuestId + " " + LevelLoadController.LevelNumber + " " +
					"FUESearchTaskPanelStepData.GetPosition() of id: " + id;
				Debug.LogException(new Exception(s));

				return Vector2.zero;
			}
		}

		/// <summary>
		/// Only Swap while booster buttons are shown selects SwapBoosterButton; other cases return
		/// the world-space center of HammerBoosterButton2.
		/// </summary>
		public override Vector2 GetPosition(BoosterType boosterType) {
			RectTransform target = HUDController.Instance.HammerBoosterButton2.Rect;
			switch (boosterType) {
			case BoosterType.Swap:
				if (HUDController.IsBoosterButtonsShown) {
					target = HUDController.Instance.SwapBoosterButton.Rect;
				}
				break;
			case BoosterType.Hammer:
				if (!HUDController.IsBoosterButtonsShown) {
					target = HUDController.Instance.HammerBoosterButton2.Rect;
				}
				break;
			default:
				if (!HUDController.IsBoosterButtonsShown) {
					target = HUDController.Instance.HammerBoosterButton2.Rect;
				}
				break;
			}

			return target.TransformPoint(target.rect.center);
		}
	}
}
