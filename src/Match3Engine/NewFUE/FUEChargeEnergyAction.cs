/*
 * Energy-bar step that does not wait for energy to be collected. It disables HUD buttons, pauses
 * 0.7 seconds, raises matching and shows the mask, popup and items.
 */
using System.Collections;
using Match3Engine;
using UnityEngine;

namespace Match3Engine.NewFUE
{
    [Assets.Scripts.Cutscene.NodeGroup("Action")]
    public class FUEChargeEnergyAction : FUEEnergyBarAction
    {
        public FUEChargeEnergyAction() : base() { }

        public override IEnumerator PlayAction()
        {
            HUDController.DisableButtons();
            yield return new WaitForSeconds(0.7f);

            // Unlike the base action, no popup onClose handler is set here to lower this count.
            SessionAssistant.main.matching++;

            Vector2 position = data.GetPosition();
            float scale = data.GetScale();

            ShowMask(data.maskProperties, position, 0f, 1f, 2f * scale, scale, 1f);

            ShowPopup(data.popupShownPositions[0], data.popupHidePositions, data.popupTextKey);

            ShowAdditionalItems();
        }
    }
}
