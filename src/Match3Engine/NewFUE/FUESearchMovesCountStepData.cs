/*
 * Item search step that targets the moves-count label and returns its world-space center; the
 * booster overload picks a booster button rect.
 */
namespace Match3Engine.NewFUE {
	using System;
	using UnityEngine;

	[Serializable]
	public class FUESearchMovesCountStepData : FUESearchItemStepData {
		public override Vector2 GetPosition() {
			RectTransform target = HUDController.Instance.ProgressPanel.MovesCountLabel.rectTransform;
			// The Vector3 result is narrowed to Vector2, which drops z.
			return target.TransformPoint(target.rect.center);
		}

		/// <summary>
		/// Only Swap while booster buttons are shown selects SwapBoosterButton; all other types and
		/// states return HammerBoosterButton2's center.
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
