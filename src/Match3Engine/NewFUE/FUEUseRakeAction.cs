/*
 * Teaches the rake booster. After the base action's setup, it wraps the configured slots and
 * leaves colliders on only for the allowed slots. It disables the HUD and add-booster buttons,
 * calls LockSwap(false), and masks the center slot with items placed on it. Hiding the popup
 * unlocks the add-booster buttons again.
 */
using Assets.Scripts.Cutscene;
using Match3Engine.Creator;
using System.Collections;
using UnityEngine;

namespace Match3Engine.NewFUE
{
    [NodeGroup("Action")]
    public class FUEUseRakeAction : FUEBaseSlotAction
    {
        [SerializeField]
        protected FUEWaitUntilBoosterWasteStepData condition;

        public override IEnumerator PlayAction()
        {
            yield return base.PlayAction();

            InitSlots();

            SetAllColliders(false);
            SetAvailColliders(true);

            HUDController.DisableButtons();
            HUDController.LockAddBoosterButtons(true);

            float scale = data.GetScale();

            HUDController.LockSwap(false);

            ShowPopup(data.popupShownPositions[0], data.popupHidePositions, data.popupTextKey);
            ShowMask(data.maskProperties, (Vector2)centerSlot.SlotPosition, 0, 1, 2 * scale, scale);
            ShowAdditionalItems();
        }

        /// <summary>
        /// Moves every item created by the base onto the center slot, scales it by the step scale
        /// and clears its rotation.
        /// </summary>
        protected override void ShowAdditionalItems()
        {
            base.ShowAdditionalItems();
            for (int i = 0; i < additionalItems.Count; i++)
            {
                AdditionalItem additionalItem = additionalItems[i];
                additionalItem.transform.position = centerSlot.SlotPosition;
                additionalItem.transform.localScale = data.GetScale() * Vector3.one;
                additionalItem.transform.localEulerAngles = Vector3.zero;
            }
        }

        public override FUEBaseStepData GetActionData() => data;
        public override FUECondition GetActionFinishCondition() => condition;

        protected override void HidePopup(float delay)
        {
            base.HidePopup(delay);
            HUDController.LockAddBoosterButtons(false);
        }
    }
}
