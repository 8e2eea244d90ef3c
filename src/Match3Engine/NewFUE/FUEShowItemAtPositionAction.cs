/*
 * Highlights one board slot during the tutorial. It disables the HUD buttons, finds the slot at
 * the step data's position, and centers the mask and popup on it. When no slot matches, nothing is
 * shown and the coroutine still ends at once.
 */
using Assets.Scripts.Cutscene;
using System.Collections;
using UnityEngine;

namespace Match3Engine.NewFUE
{
    [NodeGroup("Action")]
    public class FUEShowItemAtPositionAction : FUEPowerupAction
    {
        [SerializeField]
        protected FUESearchSlotItemStepData data;
        [SerializeField]
        protected FUEWaitUntilClickCondition condition;

        public override IEnumerator PlayAction()
        {
            HUDController.DisableButtons();

            float scale = data.GetScale();
            Vector2 slotPosition = data.GetPosition();
            Slot slot = FieldAssistant.main.allSlots.Find(x => x.x == slotPosition.x && x.y == slotPosition.y);
            if (slot)
            {
                centerSlot = new SceneSlot(slot);
                // The mask size arguments come from the step scale; a scale of 1.5 passes 3 and
                // 1.5.
                ShowMask(data.maskProperties, (Vector2)centerSlot.SlotPosition, 0, 1, 2 * scale, scale);
                ShowPopup(data.popupShownPositions[0], data.popupHidePositions, data.popupTextKey);
            }
            yield break;
        }

        public override FUEBaseStepData GetActionData() => data;
        public override FUECondition GetActionFinishCondition() => condition;
    }
}
