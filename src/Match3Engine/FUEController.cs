/*
 * Runs a tutorial made of FUEAction steps once per player. It skips the tutorial when storage
 * marks it complete; otherwise it plays each step in order and sends an analytics event at the
 * start and end of each one. Static fields mark which controller is running so other code can
 * check them. Completion is not stored here but exposed as SaveTutorAction for another caller to
 * invoke.
 */
using Assets.Scripts.Analytics;
using Assets.Scripts.Core;
using Match3Engine.NewFUE;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Match3Engine
{
    public class FUEController : MonoBehaviour
    {
        /// <summary>
        /// These fields are shared by all instances, and StartTutor clears them first, so a newer
        /// tutorial replaces an older one's claim.
        /// </summary>
        public static FUEController fueInProgress;
        public static bool isFueInProgress;

        private string currentFUE;

        public UIMatch3FUEWindow popup;
        public UIFUEMaskController mask;
        public Action SaveTutorAction;

        public virtual void StartTutor(string currentFUE, FUEMechanic fueMechanic)
        {
            // The popup may be absent, in which case mask keeps its previous value.
            popup = UIMainController.Instance.GetWindow<UIMatch3FUEWindow>("Match3FUE");
            if (popup)
            {
                mask = popup.mask;
            }

            fueInProgress = null;
            isFueInProgress = false;
            this.currentFUE = currentFUE;

            if (!MonoSingleton<StorageController>.Instance.data.fueData.IsFueCompleted(currentFUE))
            {
                fueInProgress = this;
                isFueInProgress = true;
                StartCoroutine(TutorRoutine(fueMechanic));
            }
        }

        private IEnumerator TutorRoutine(FUEMechanic fueMechanic)
        {
            // No step begins until the field camera reports that the field is shown.
            yield return new WaitUntil(() => MonoSingleton<FieldCamera>.Instance.IsFieldShown);

            for (int i = 0; i < fueMechanic.actions.Count; i++)
            {
                // Once the level is complete the remaining steps are skipped; the loop keeps
                // running but does nothing.
                if (SessionAssistant.logic.IsComplete)
                {
                    continue;
                }

                FUEAction action = fueMechanic.actions[i];
                action.SetSceneBeforAction();
                // Step numbers are 1-based, so the first step sends "{name}_step_1_started".
                CommonEventsSender.TutorialSequence(string.Format("{0}_step_{1}_started", currentFUE, i + 1));
                yield return StartCoroutine(action.PlayAction());
                yield return StartCoroutine(action.GetActionFinishCondition().Wait());
                // Each step waits for its action, then its finish condition, then a 0.5-second
                // scene reset, in that order.
                yield return StartCoroutine(action.SetSceneDefault(0.5f));
                CommonEventsSender.TutorialSequence(string.Format("{0}_step_{1}_finished", currentFUE, i + 1));
            }

            isFueInProgress = false;
            // Completion is stored only when something invokes SaveTutorAction.
            SaveTutorAction = SaveTutor;
            fueInProgress = null;
        }

        protected virtual void SaveTutor()
        {
            MonoSingleton<StorageController>.Instance.data.fueData.SaveFue(currentFUE);
            fueInProgress = null;
            // Clearing the action stops the same completion from being saved again through this
            // controller.
            SaveTutorAction = null;
        }

        private void OnDestroy()
        {
            if (fueInProgress == this)
            {
                fueInProgress = null;
                isFueInProgress = false;
            }

            // The tutorial popup is closed whenever this controller is destroyed.
            if (popup)
            {
                popup.CloseWindow();
            }
        }
    }
}
