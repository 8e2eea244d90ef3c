/*
 * Highlights the hammer booster button, gives the player exactly one hammer and finishes when that
 * button is clicked. During the step, the buttons for adding boosters stay locked until the popup
 * hides.
 */
using Assets.Scripts.Cutscene;
using Match3Engine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Match3Engine.NewFUE
{
    [NodeGroup("Action")]
    public class FUEHammerBoosterAction : FUEShowUIAction
    {
        [SerializeField]
        protected FUESearchBoosterPanelStepData data;

        [SerializeField]
        protected FUEWaitUntilButtonClickedStepData condition;

        /// <summary>
        /// Same as the base set-up, except HUD buttons are disabled only when the booster buttons
        /// are not shown.
        /// </summary>
        public override void SetSceneBeforAction()
        {
            SetAllColliders(false);
            SessionAssistant.main.showHint = false;

            if (!HUDController.IsBoosterButtonsShown)
                HUDController.DisableButtons();
        }

        public override IEnumerator PlayAction()
        {
            BoosterType = BoosterType.Hammer;

            // Input is locked while the booster panel transition plays and unlocked after the mask
            // and popup are up.
            ControlAssistant.LockInput();
            HUDController.LockAddBoosterButtons(true);
            yield return new WaitForSeconds(HUDController.Instance.BoosterPanelTrans.duration);


            float scale = data.GetScale();
            Vector2 position = data.GetPosition(BoosterType);

            ShowMask(data.maskProperties, position, 0f, 1f, 2f * scale, scale, 1f);

            ShowPopup(data.popupShownPositions[0], data.popupHidePositions, data.popupTextKey);

            ShowAdditionalItems();

            ControlAssistant.UnlockInput();
            HUDController.LockSwap(true);

            // Zeroes the current count and then adds one. For example, 3 becomes 0 and then 1, so
            // the player ends with exactly one hammer.
            int boosterAmount = GameController.Instance.GetBoosterCount(BoosterType);
            if (boosterAmount > 0)
                GameController.Instance.AddBooster(BoosterType, -boosterAmount);

            GameController.Instance.AddBooster(BoosterType, 1);
            HUDController.RefreshBoosterButtons();
            // Self-removing listener that marks the finish condition on the first click of the
            // hammer button.
            UnityAction onClick = null;
            onClick = () =>
            {
                condition.isFinished = true;
                HUDController.Instance.HammerBoosterButton2.uiButton.buttonRef.onClick.RemoveListener(onClick);
                onClick = null;
            };
            HUDController.Instance.HammerBoosterButton2.uiButton.buttonRef.onClick.AddListener(onClick);

            UIMainController.Instance.CloseAllWindow();
        }

        public override FUECondition GetActionFinishCondition()
        {
            return condition;
        }

        public override FUEBaseStepData GetActionData()
        {
            return data;
        }

        /// <summary>
        /// Releases the add-booster lock that PlayAction set.
        /// </summary>
        protected override void HidePopup(float delay)
        {
            base.HidePopup(delay);
            HUDController.LockAddBoosterButtons(false);
        }
    }
}
