/*
 * Disables HUD buttons and shows the mask, popup and items over the moves counter, then returns at
 * once. The step finishes on a click.
 */
using Assets.Scripts.Cutscene;
using System.Collections;

namespace Match3Engine.NewFUE
{
    [NodeGroup("Action")]
    public class FUEMovesCountAction : FUEShowUIAction
    {
        [UnityEngine.SerializeField]
        protected FUESearchMovesCountStepData data;

        [UnityEngine.SerializeField]
        protected FUEWaitUntilClickCondition condition;

        public override IEnumerator PlayAction()
        {
            HUDController.DisableButtons();

            UnityEngine.Vector2 position = data.GetPosition();
            float scale = data.GetScale();

            // Start and end opacity are equal, so the mask appears at alpha 0.5 without fading,
            // and only the scale animates from twice the step scale down to it.
            ShowMask(data.maskProperties, position, 1f, 1f, 2f * scale, scale, 1f);

            ShowPopup(data.popupShownPositions[0], data.popupHidePositions, data.popupTextKey);

            ShowAdditionalItems();
            yield break;
        }

        public override FUEBaseStepData GetActionData()
        {
            return data;
        }

        public override FUECondition GetActionFinishCondition()
        {
            return condition;
        }
    }
}
