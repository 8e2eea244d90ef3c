/*
 * Points the tutorial at the task panel. It disables the HUD buttons, opens a mask at the panel
 * position scaled from the step data, shows the popup, and lets FUEShowUIAction place items aimed
 * toward it. BoosterType stays NONE, so placement uses the step's plain position.
 */
using Assets.Scripts.Cutscene;
using System.Collections;
using UnityEngine;

namespace Match3Engine.NewFUE
{
    [NodeGroup("Action")]
    public class FUETaskPanelAction : FUEShowUIAction
    {
        [SerializeField]
        protected FUESearchTaskPanelStepData data;
        [SerializeField]
        protected FUEWaitUntilClickCondition condition;

        public override IEnumerator PlayAction()
        {
            HUDController.DisableButtons();

            Vector2 position = data.GetPosition();
            float scale = data.GetScale();
            ShowMask(data.maskProperties, position, 0, 1, 2 * scale, scale);
            ShowPopup(data.popupShownPositions[0], data.popupHidePositions, data.popupTextKey);
            ShowAdditionalItems();
            yield break;
        }

        public override FUEBaseStepData GetActionData() => data;
        public override FUECondition GetActionFinishCondition() => condition;
    }
}
