/*
 * Opens the booster panel, waits for its transition, then shows the mask and popup over it. The
 * step finishes when the booster panel button is clicked.
 */
using Assets.Scripts.Cutscene;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

namespace Match3Engine.NewFUE
{
    [NodeGroup("Action")]
    public class FUEBoosterPanelAction : FUEShowUIAction
    {
        [SerializeField]
        protected FUESearchBoosterPanelStepData data;

        [SerializeField]
        protected FUEWaitUntilButtonClickedStepData condition;

        public override IEnumerator PlayAction()
        {
            HUDController.secondary = true;
            HUDController.EnableBoosterPanel();
            HUDController.ShowBoosterPanel();
            // Input stays locked during the panel transition and is unlocked only after the click
            // listener is attached.
            ControlAssistant.LockInput();
            yield return new WaitForSeconds(HUDController.Instance.ProgressPanelTrans.duration);

            float scale = data.GetScale();
            Vector2 position = data.GetPosition();

            ShowMask(data.maskProperties, position, 0f, 1f, 2f * scale, scale, 1f);

            ShowPopup(data.popupShownPositions[0], data.popupHidePositions, data.popupTextKey);

            ShowAdditionalItems();

            // The handler is declared as null first so the lambda can refer to itself, remove
            // itself after the first click and mark the finish condition.
            UnityAction clickEvent = null;
            clickEvent = () =>
            {
                condition.isFinished = true;
                HUDController.Instance.BoosterPanelButton.onClick.RemoveListener(clickEvent);
                clickEvent = null;
            };
            HUDController.Instance.BoosterPanelButton.onClick.AddListener(clickEvent);

            ControlAssistant.UnlockInput();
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
