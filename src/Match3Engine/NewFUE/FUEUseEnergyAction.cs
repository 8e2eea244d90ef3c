/*
 * Teaches a move with a rainbow power-up. It first applies the inherited chip replacements, then
 * keeps every collider on until a Rainbow appears on the board. It then allows only a swap between
 * the rainbow and its neighbour above, or below when no slot is above. Once the board can finish,
 * it picks that neighbour, masks the pair, places items between them, and chooses the popup
 * position by which half of the board the rainbow is in.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Match3Engine.NewFUE
{
    [Assets.Scripts.Cutscene.NodeGroup("Action")]
    public class FUEUseEnergyAction : FUEPowerupAction
    {
        [SerializeField]
        protected FUESimpleWithAdditionalItemsStepData data;
        [SerializeField]
        protected FUEWaitUntilMoveCondition condition;
        /// <summary>
        /// Records which neighbour was chosen; ShowAdditionalItems flips the items when it is
        /// Bottom.
        /// </summary>
        Side side;

        public override IEnumerator PlayAction()
        {
            yield return base.PlayAction();

            InitSlots();
            SetAllColliders(true);

            yield return new WaitUntil(() => (bool)GetRainbowPowerup());

            SetAllColliders(false);

            Rainbow rainbow = GetRainbowPowerup();

            // The list is rebuilt on every check from the rainbow's current slot, so only a swap
            // between the rainbow's chip and the chip in that neighbour slot passes.
            AnimationAssistant.main.SwapChecker = (a, b) =>
            {
                availSlots = new List<SceneSlot>();
                availSlots.Add(new SceneSlot { Slot = rainbow.GetChip().parentSlot.slot });
                availSlots.Add(new SceneSlot { Slot = rainbow.GetChip().parentSlot.slot.topSlot ?? rainbow.GetChip().parentSlot.slot.bottomSlot });
                SceneSlot sA = availSlots.Find(x => x.Slot.GetChip() == a);
                SceneSlot sB = availSlots.Find(x => x.Slot.GetChip() == b);
                bool t = (sA != null) && (sB != null) && (sA.Slot) && (sB.Slot);
                return t;
            };
            yield return new WaitUntil(() => rainbow.GetChip().parentSlot);
            yield return new WaitUntil(() => SessionAssistant.main.CanIFinish());
            centerSlot = new SceneSlot(rainbow.GetChip().parentSlot.slot);
            nearSlot = null;

            // The slot above is preferred; the slot below is used only when the top slot is
            // missing or locked.
            if (centerSlot.Slot[Side.Top] && !SessionAssistant.IsSlotLocked(centerSlot.Slot[Side.Top], false))
            {
                nearSlot = new SceneSlot(centerSlot.Slot[Side.Top]);
                side = Side.Top;
            }
            else if (centerSlot.Slot[Side.Bottom] && !SessionAssistant.IsSlotLocked(centerSlot.Slot[Side.Bottom], false))
            {
                nearSlot = new SceneSlot(centerSlot.Slot[Side.Bottom]);
                side = Side.Bottom;
            }

            HUDController.DisableButtons();

            // Both colliders stay off while the mask is set up and are turned back on at the end
            // of the method.
            centerSlot.Collider.enabled = false;
            nearSlot.Collider.enabled = false;

            Vector3 position = centerSlot.SlotPosition;
            float scale = data.GetScale();

            FUEMaskProperties maskProperties = new FUEMaskProperties(data.maskProperties);
            // Mirrors the mask vertically when the rainbow is above its neighbour.
            maskProperties.mirrorY = centerSlot.Slot.y > nearSlot.Slot.y;

            yield return new WaitUntil(() => SessionAssistant.main.CanIFinish());
            ShowMask(maskProperties, (Vector2)position, 0, 1, 2 * scale, scale);

            ShowAdditionalItems();

            // With a board height of 9 and the rainbow in row 5, 5 > 4.5, so the second shown
            // position is used.
            if (centerSlot.Slot.y > FieldAssistant.height * 0.5f)
            {
                ShowPopup(data.popupShownPositions[1], data.popupHidePositions, data.popupTextKey);
            }
            else
            {
                ShowPopup(data.popupShownPositions[0], data.popupHidePositions, data.popupTextKey);
            }
            centerSlot.Collider.enabled = true;
            nearSlot.Collider.enabled = true;
        }

        protected override void ShowAdditionalItems()
        {
            base.ShowAdditionalItems();
            for (int i = 0; i < additionalItems.Count; i++)
            {
                AdditionalItem additionalItem = additionalItems[i];
                // Items sit midway between the two slots and are turned by -180 degrees when the
                // neighbour is below.
                additionalItem.transform.position = (centerSlot.SlotPosition + nearSlot.SlotPosition) * 0.5f;
                if (side == Side.Bottom)
                {
                    additionalItem.transform.Rotate(new Vector3(0f, 0f, -180f));
                }
            }
        }

        public override FUEBaseStepData GetActionData() => data;
        public override FUECondition GetActionFinishCondition() => condition;

        /// <summary>
        /// Returns the first cached Rainbow, or null when the cache is null or empty.
        /// </summary>
        protected virtual Rainbow GetRainbowPowerup()
        {
            var rainbows = FieldAssistant.main.GetCachedItems(typeof(Rainbow));
            if (rainbows != null && rainbows.Count > 0)
            {
                Rainbow rainbow = rainbows[0] as Rainbow;
                return rainbow;
            }

            return null;
        }
    }
}
