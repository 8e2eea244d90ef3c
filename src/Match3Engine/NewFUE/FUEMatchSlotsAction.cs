/*
 * Guided swap step. It swaps in the configured chips, resolves the slots, turns off all slot
 * colliders and turns on only the allowed ones. It shows the popup and a mask on the center slot,
 * and installs a swap checker that accepts only swaps between chips in allowed slots. Double-tap
 * on bombs is locked for the step and released after SetSceneDefault.
 */
using Assets.Scripts.Cutscene;
using Match3Engine;
using System.Collections;
using UnityEngine;

namespace Match3Engine.NewFUE
{
    [NodeGroup("Action")]
    public class FUEMatchSlotsAction : FUEBaseSlotAction
    {
        [SerializeField]
        protected FUEWaitUntilMoveCondition condition;

        public override IEnumerator PlayAction()
        {
            ControlAssistant.LockInput();

            // Chip replacement runs before the slots are resolved and the checker is installed, so
            // the allowed slots already hold the new chips.
            yield return base.PlayAction();

            InitSlots();

            SetAllColliders(false);

            HUDController.DisableButtons();

            Bomb.LockDoubleTapForBomb = true;
            float scale = data.GetScale();

            ShowPopup(data.popupShownPositions[0], data.popupHidePositions, data.popupTextKey);

            ShowMask(data.maskProperties, centerSlot.SlotPosition, 0f, 1f, 2f * scale, scale, 1f);

            ShowAdditionalItems();

            SetAvailColliders(true);

            ControlAssistant.UnlockInput();
            //Subscribe animation assistent
            AnimationAssistant.main.SwapChecker = (a, b) =>
            {
                //if we have slots with chip a, b
                //then they must be from SceneSlots collection
                SceneSlot sceneA = availSlots.Find(x => x.Slot.GetChip() == a);
                SceneSlot sceneB = availSlots.Find(x => x.Slot.GetChip() == b);
                return (sceneA != null && sceneB != null && sceneA.Slot && sceneB.Slot);
            };
        }

        public override IEnumerator SetSceneDefault(float delay)
        {
            // All colliders are off during the fade-out; the base method turns them back on after
            // the delay.
            SetAllColliders(false);

            yield return base.SetSceneDefault(delay);

            Bomb.LockDoubleTapForBomb = false;
        }

        public override FUEBaseStepData GetActionData()
        {
            return data;
        }

        public override FUECondition GetActionFinishCondition()
        {
            return condition;
        }

        /// <summary>
        /// Each item is placed at the midpoint between the center and near slots and scaled by the
        /// step's scale.
        /// </summary>
        protected override void ShowAdditionalItems()
        {
            base.ShowAdditionalItems();

            for (int i = 0; i < additionalItems.Count; i++)
            {
                var item = additionalItems[i];
                item.transform.position = GetCenterOfSwap();
                item.transform.localScale = data.GetScale() * Vector3.one;
            }
        }
    }
}
