/*
 * Shows a tutorial mask and popup that are not tied to any board slot. It disables the HUD
 * buttons, opens the mask at the zero position with sizes taken from the step scale, and shows the
 * popup at its first configured position. The step ends when its click condition finishes.
 */
using Assets.Scripts.Cutscene;
using System.Collections;
using UnityEngine;

namespace Match3Engine.NewFUE
{
    [NodeGroup("Action")]
    public class FUEShowItemsWithoutAdditionalItemsAction : FUEAction
    {
        [SerializeField]
        protected FUESimpleStepData data;
        [SerializeField]
        protected FUEWaitUntilClickCondition condition;

        public override IEnumerator PlayAction()
        {
            HUDController.DisableButtons();

            float scale = data.GetScale();
            Vector2 position = new Vector2(Screen.width / 2, Screen.height / 2);
            ShowMask(data.maskProperties, Vector2.zero, 0, 1, 2 * scale, scale);
            ShowPopup(data.popupShownPositions[0], data.popupHidePositions, data.popupTextKey);
            yield break;
        }

        public override FUEBaseStepData GetActionData() => data;
        public override FUECondition GetActionFinishCondition() => condition;
    }
}
