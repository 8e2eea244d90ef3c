/*
 * Toggles the HUD booster panel on click and plays a tap sound.
 */
using Match3Engine;
using UnityEngine;

public class BoostersButton : MonoBehaviour
{
    public void OnButtonClickAction()
    {
        // While input is locked the click is ignored, with no sound.
        if (ControlAssistant.main._locked)
            return;

        if (!HUDController.IsBoosterButtonsShown)
            HUDController.ShowBoosterButtons();
        else
            HUDController.HideBoosterButtons();
        AudioAssistant.Shot("TileTap");
    }
}
