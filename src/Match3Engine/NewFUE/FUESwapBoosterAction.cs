/*
 * Teaches the swap booster. It sets the player's swap booster count to exactly one, waits for the
 * booster panel to finish moving, then masks the swap button and waits for it to be pressed. The
 * button listener marks the finish condition done and removes itself. Hiding the popup unlocks the
 * add-booster buttons again.
 */
using Assets.Scripts.Cutscene;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

namespace Match3Engine.NewFUE
{
    [NodeGroup("Action")]
    public class FUESwapBoosterAction : FUEShowUIAction
    {
        [SerializeField]
        protected FUESearchBoosterPanelStepData data;
        [SerializeField]
        protected FUEWaitUntilButtonClickedStepData condition;

        public override void SetSceneBeforAction()
        {
            SetAllColliders(false);
            SessionAssistant.main.showHint = false;
            if (!HUDController.IsBoosterButtonsShown)
            {
                HUDController.DisableButtons();
            }
        }

        public override IEnumerator PlayAction()
        {
            UnityAction clickEvent = null;
            // Setting this before ShowAdditionalItems makes the inherited placement aim at the
            // swap button's position.
            BoosterType = BoosterType.Swap;

            ControlAssistant.LockInput();
            HUDController.LockAddBoosterButtons(true);

            // Leaves exactly one booster: a count of 3 is lowered by 3 to 0, then raised to 1.
            int boosterAmount = GameController.Instance.GetBoosterCount(BoosterType);
            if (boosterAmount > 0)
            {
                GameController.Instance.AddBooster(BoosterType, -boosterAmount);
            }
            GameController.Instance.AddBooster(BoosterType, 1);

            // Waiting for the panel's transition time lets the mask use the button's settled
            // position.
            yield return new WaitForSeconds(HUDController.Instance.BoosterPanelTrans.duration);

            float scale = data.GetScale();
            Vector2 position = data.GetPosition(BoosterType);
            ShowMask(data.maskProperties, position, 0, 1, 2 * scale, scale);
            ShowPopup(data.popupShownPositions[0], data.popupHidePositions, data.popupTextKey);

            ShowAdditionalItems();

            ControlAssistant.UnlockInput();
            HUDController.LockHammer(true);

            // The lambda reads the captured variable, which holds this same delegate by the time
            // it runs, so RemoveListener detaches exactly the delegate that AddListener attached.
            clickEvent = () => 
            {
                condition.isFinished = true;
                HUDController.Instance.SwapBoosterButton.uiButton.buttonRef.onClick.RemoveListener(clickEvent);
                clickEvent = null;
            };
            HUDController.Instance.SwapBoosterButton.uiButton.buttonRef.onClick.AddListener(clickEvent);

            UIMainController.Instance.CloseAllWindow();
        }

        public override FUECondition GetActionFinishCondition() => condition;
        public override FUEBaseStepData GetActionData() => data;

        protected override void HidePopup(float delay)
        {
            base.HidePopup(delay);
            HUDController.LockAddBoosterButtons(false);
        }
    }
}
