/*
 * Teaches a tap on a board item. Once the board reports it can finish, it masks the center slot,
 * turns colliders back on only for the allowed slots, and accepts a swap only when the first chip
 * is a SwapRocket.
 */
using System.Collections;
using UnityEngine;

namespace Match3Engine.NewFUE
{
    [Assets.Scripts.Cutscene.NodeGroup("Action")]
    public class FUETapBombAction : FUEMatchSlotsAction
    {
        public override IEnumerator PlayAction()
        {
            InitSlots();

            SetAllColliders(false);
            HUDController.DisableButtons();

            ControlAssistant.LockInput();
            yield return new WaitUntil(() => SessionAssistant.main.CanIFinish());

            float iteratorScale = data.GetScale();

            ControlAssistant.UnlockInput();
            ShowPopup(data.popupShownPositions[0], data.popupHidePositions, data.popupTextKey);
            ShowMask(data.maskProperties, (Vector2)centerSlot.SlotPosition, 0, 1, 2 * iteratorScale, iteratorScale);

            ShowAdditionalItems();
            SetAvailColliders(true);
            AnimationAssistant.main.SwapChecker = (a, b) =>
            {
                return a is SwapRocket;
            };
        }

        /// <summary>
        /// This method is not virtual, so only calls made through this type reach it. It moves
        /// every item created by the base onto the center slot, sets it to the step scale and
        /// clears its rotation.
        /// </summary>
        protected void ShowAdditionalItems()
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
    }
}
