/*
 * Swap booster FUE action: locks the scene down to the configured slots, shows the popup, mask and
 * helper items, and allows swaps only between chips in available slots. Its finish condition waits
 * for a booster count to drop, and restoring the default scene turns the swap booster's mask back
 * on.
 */
namespace Match3Engine.NewFUE {
	using Assets.Scripts.Cutscene;
	using UnityEngine;
	using System;
	using System.Collections;
	using UnityEngine.Events;

	[NodeGroup("Action")]
	public class FUEUseSwapAction : FUEBaseSlotAction {
		[SerializeField]
		protected FUEWaitUntilBoosterWasteStepData condition;

		public override void SetSceneBeforAction() {
			SetAllColliders(false);

			SessionAssistant.main.showHint = false;
		}

		public override IEnumerator PlayAction() {
			yield return base.PlayAction();

			SessionAssistant.main.GetComponent<BoosterSwap>().needMask = false;
			HUDController.LockAddBoosterButtons(true);
			InitSlots();

			// All colliders are turned off before the available ones are turned on, so only those
			// slots take input.
			SetAllColliders(false);
			SetAvailColliders(true);

			HUDController.DisableButtons();

			float scale = data.GetScale();
			HUDController.LockHammer(false);
			// Needs at least one shown position; the first one is used.
			ShowPopup(data.popupShownPositions[0], data.popupHidePositions, data.popupTextKey);
			ShowMask(data.maskProperties, (Vector2)centerSlot.SlotPosition, 0f, 1f, 2f * scale, scale, 1f);
			ShowAdditionalItems();

			// Replaces the swap check: a swap passes only when both chips sit in available slots.
			AnimationAssistant.main.SwapChecker =
				(Chip a, Chip b) =>
				{
					SceneSlot slotA = availSlots.Find(x => x.Slot.GetChip() == a);
					SceneSlot slotB = availSlots.Find(x => x.Slot.GetChip() == b);

					return slotA != null &&
						slotB != null &&
						slotA.Slot &&
						slotB.Slot;
				};
		}

		public override IEnumerator SetSceneDefault(float delay) {
			SessionAssistant.main.GetComponent<BoosterSwap>().needMask = true;
			return base.SetSceneDefault(delay);
		}

		protected override void ShowAdditionalItems() {
			base.ShowAdditionalItems();
			for (int i = 0; i < additionalItems.Count; i++) {
				AdditionalItem item = additionalItems[i];
				// Each helper item is moved to the center of the swap.
				item.transform.position = GetCenterOfSwap();
			}
		}

		public override FUEBaseStepData GetActionData() {
			return data;
		}

		public override FUECondition GetActionFinishCondition() {
			return condition;
		}
		protected override void HidePopup(float delay) {
			base.HidePopup(delay);
			// Undoes the add-booster lock set in PlayAction.
			HUDController.LockAddBoosterButtons(false);
		}
	}
}
