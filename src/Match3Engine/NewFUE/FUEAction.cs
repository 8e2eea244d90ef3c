/*
 * Abstract base for tutorial action nodes. Each subclass supplies the PlayAction coroutine, its
 * step data and the condition that ends the step. SetSceneBeforAction takes control from the
 * player by turning off slot colliders, hints and HUD buttons. SetSceneDefault reverses this after
 * destroying extra items and fading out the popup and mask. ShowPopup, ShowMask and their hide
 * counterparts all act on the popup and mask held by FUEController.fueInProgress, so only one
 * action's overlay is visible at a time.
 */
using Assets.Scripts.Cutscene;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Match3Engine;
using UnityEngine;

namespace Match3Engine.NewFUE
{

    [System.Serializable]
    public abstract class FUEAction : Node
    {
        /// <summary>
        /// Extra scene items created by ShowAdditionalItems and destroyed by SetSceneDefault.
        /// </summary>
        protected List<AdditionalItem> additionalItems = new List<AdditionalItem>();

        public abstract IEnumerator PlayAction();
        public abstract FUECondition GetActionFinishCondition();
        public abstract FUEBaseStepData GetActionData();

        /// <summary>
        /// Turning a slot's Collider2D off stops it from taking clicks. Slots that are destroyed or
        /// have no collider are skipped.
        /// </summary>
        protected virtual void SetAllColliders(bool state)
        {
            for (int i = 0; i < FieldAssistant.main.allSlots.Count; i++)
            {
                Slot slot = FieldAssistant.main.allSlots[i];
                if (!slot) continue;
                Collider2D collider = slot.GetComponent<Collider2D>();
                if (!collider) continue;
                collider.enabled = state;
            }
        }

        public virtual void SetSceneBeforAction()
        {
            SetAllColliders(false);
            SessionAssistant.main.showHint = false;
            HUDController.DisableButtons();
        }

        public virtual IEnumerator SetSceneDefault(float delay)
        {
            HUDController.DisableButtons();

            // Live items are destroyed. Entries already destroyed are removed, and the index steps
            // back so the next item is not skipped. Destroyed live items stay in the list until
            // ShowAdditionalItems clears it.
            for (int i = 0; i < additionalItems.Count; i++)
            {
                if (additionalItems[i])
                    additionalItems[i].DestroyItem();
                else
                {
                    additionalItems.Remove(additionalItems[i]);
                    i--;
                }
            }

            //hide popup
            HidePopup(delay);
            //HideActionMask
            HideMask(delay);

            // Waits as long as the popup and mask fades, so input comes back only after the
            // overlay is gone.
            yield return new WaitForSeconds(delay);
            //Unsubscribe animation assistent
            AnimationAssistant.main.SwapChecker = null;
            SessionAssistant.main.showHint = true;

            SetAllColliders(true);

            HUDController.EnableButtons();
        }

        /// <summary>
        /// Any running tween is killed first so it cannot overwrite the new positions. The element
        /// is placed at hidePos and the tween is set between showPos and hidePos before it is
        /// shown. isFUEStart stays false while the popup is up, and HidePopup sets it back to true.
        /// </summary>
        protected virtual void ShowPopup(Vector2 showPos, Vector2 hidePos, string textKey)
        {
            UIMatch3FUEWindow popup = FUEController.fueInProgress.popup;
            UITweenMoveAnimation tween = popup.tween;

            if (tween.IsAnimationPlaying())
                tween.DOKill();

            popup.OpenWindow();
            popup.textPanel.SetAsLastSibling();

            tween.TargetElement.anchoredPosition = hidePos;
            tween.fromPosition = showPos;
            tween.toPosition = hidePos;
            tween.isElementShown = false;
            tween.ShowElement(UIAnimationMode.Default);
            popup.ShowTextBox(textKey);

            SessionAssistant.main.isFUEStart = false;
        }

        /// <summary>
        /// The mask gets a new properties object built from data. When isOn is false the method
        /// returns before changing position, colour or scale. Opacity values are halved before they
        /// reach the images.
        /// </summary>
        protected virtual void ShowMask(FUEMaskProperties data, Vector2 position, float fromOpacity = 0f, float toOpacity = 1f, float fromScale = 0f, float toScale = 1f, float duration = 1f)
        {
            UIFUEMaskController maskController = FUEController.fueInProgress.mask;

            maskController.maskProperties = new FUEMaskProperties(data);
            if (!maskController.maskProperties.isOn) return;
            maskController.maskProperties.position = position;
            maskController.SetProperties();

            //alpha animation   
            Color alphaColor = maskController.innerImage.color;
            // For example, fromOpacity 0 and toOpacity 1 start the images at alpha 0 and fade them
            // to 0.5 over duration.
            alphaColor.a = fromOpacity / 2f;
            maskController.innerImage.color = alphaColor;
            maskController.outImage.color = alphaColor;

            if (fromOpacity != toOpacity)
                DOTween.ToAlpha(() => maskController.innerImage.color, (x) => 
                {
                    maskController.innerImage.color = x;
                    maskController.outImage.color = x;
                }, toOpacity / 2f, duration);

            //scale animation
            if (maskController.maskProperties.additionalScale != Vector2.zero)
            {
                fromScale *= maskController.maskProperties.additionalScale.x;
                toScale *= maskController.maskProperties.additionalScale.y;
            }
            float scale = fromScale;
            if (fromScale != toScale)
                DOTween.To(() => scale,
                    (x) => {
                        scale = x;
                        maskController.maskProperties.scale.x = maskController.maskProperties.scale.y = scale;
                        maskController.SetProperties();
                    },
                    toScale, duration);
            else
            {
                scale = toScale;
                maskController.maskProperties.scale.x = maskController.maskProperties.scale.y = scale;
                maskController.SetProperties();
            }
        }

        /// <summary>
        /// The window closes by a name-based Invoke after delay, so the hide tween has that long to
        /// play.
        /// </summary>
        protected virtual void HidePopup(float delay)
        {
            UIMatch3FUEWindow popup = FUEController.fueInProgress.popup;
            SessionAssistant.main.isFUEStart = true;
            popup.tween.HideElement(UIAnimationMode.Default);
            popup.Invoke("CloseWindow", delay);
        }

        /// <summary>
        /// Only alpha fades, to 0 over delay; the mask's scale is left as it is.
        /// </summary>
        protected virtual void HideMask(float delay)
        {
            UIFUEMaskController maskController = FUEController.fueInProgress.mask;

            //alpha animation   
            DOTween.ToAlpha(() => maskController.innerImage.color, (x) =>
            {
                maskController.innerImage.color = x;
                maskController.outImage.color = x;
            }, 0f, delay);
        }

        /// <summary>
        /// Runs only when the step data carries additional items. In that case the list is cleared
        /// without destroying the old entries, then one new item is created per configured entry.
        /// </summary>
        protected virtual void ShowAdditionalItems()
        {
            FUEBaseStepData stepData = GetActionData();
            if (stepData is FUEWithAdditionalItemsStepData)
            {
                FUEWithAdditionalItemsStepData withItemsData = stepData as FUEWithAdditionalItemsStepData;

                additionalItems.Clear();
                if (withItemsData != null)
                    for (int i = 0; i < withItemsData.additionalItems.Count; i++)
                    {
                        var item = withItemsData.additionalItems[i];
                        additionalItems.Add(item.CreateItem());
                    }
            }
        }
    }

}
