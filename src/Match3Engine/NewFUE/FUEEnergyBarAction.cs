/*
 * Leaves the board and HUD usable until the player collects energy. It then disables HUD buttons
 * and highlights the energy bar with mask, popup and items. The step finishes on a click.
 */
using System.Collections;
using Match3Engine;

namespace Match3Engine.NewFUE
{
    [Assets.Scripts.Cutscene.NodeGroup("Action")]
    public class FUEEnergyBarAction : FUEShowUIAction
    {
        [UnityEngine.SerializeField]
        protected FUESearchEnergyBarStepData data;

        [UnityEngine.SerializeField]
        protected FUEWaitUntilClickCondition condition;

        public override IEnumerator PlayAction()
        {
            SetAllColliders(true);
            HUDController.EnableButtons();

            // A local flag, set by a temporary OnCollectEnergy subscriber, ends the wait. The
            // subscriber is removed right after, so it does not outlive the step.
            bool collectedEnergy = false;
            {
                UnityEngine.Events.UnityAction<int> callback = (x) =>
                {
                    collectedEnergy = true;
                };
                SessionAssistant.logic.OnCollectEnergy += callback;
                yield return new UnityEngine.WaitUntil(() => collectedEnergy);
                SessionAssistant.logic.OnCollectEnergy -= callback;
            }

            HUDController.DisableButtons();

            UnityEngine.Vector2 position = data.GetPosition();
            float scale = data.GetScale();

            ShowMask(data.maskProperties, position, 0f, 1f, 2f * scale, scale, 1f);

            ShowPopup(data.popupShownPositions[0], data.popupHidePositions, data.popupTextKey);

            ShowAdditionalItems();

            // matching rises while the popup is open and is lowered once by the popup's onClose
            // handler, which then clears its own reference.
            SessionAssistant.main.matching++;
            UnityEngine.Events.UnityAction onClick = null;
            onClick = () => {
                SessionAssistant.main.matching--;
                onClick = null;
            };

            FUEController.fueInProgress.popup.onClose = onClick;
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
