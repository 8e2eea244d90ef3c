/*
 * Drives the hammer booster button. A click with stock toggles the hammer in GameController and
 * switches the input visitor of ControlAssistant.main. Selecting it deselects the swap booster, so
 * only one is active. With no stock, the buy window opens instead. A failed purchase opens the
 * bank popup, whose callback reopens the buy window. Refresh syncs the button, swap lock, pause
 * button and slot blur with the selection, and leaves pause and blur to the swap button while swap
 * is selected.
 */
using Assets.Scripts.UI.Match3;
using Core.InputModule.Handlers;
using Gifts;
using Match3Engine;
using UnityEngine;

public class HammerBoosterButton : MonoBehaviour
{
    public UIBoosterButton uiButton;

    bool _locked;

    public bool lockedAddButton;

    private void Awake()
    {
        // Falls back to a sibling UIBoosterButton; Awake runs before Start's first Refresh.
        if (uiButton == null)
            uiButton = GetComponent<UIBoosterButton>();
    }

    private void Start()
    {
        Refresh();
    }

    public bool Interactable
    {
        get => uiButton.buttonRef.interactable;
        set => uiButton.buttonRef.interactable = value;
    }

    public RectTransform Rect => uiButton.GetComponent<RectTransform>();
    /// <summary>
    /// Looked up through the parent chain on every access.
    /// </summary>
    public UITweenMoveAnimation Tween => uiButton.GetComponentInParent<UITweenMoveAnimation>();

    public void OnBoosterAddClick()
    {
        // lockedAddButton blocks every purchase path, including the one reached from the bank
        // popup.
        if (lockedAddButton) return;
        var price = GameController.Instance.BoostersSettings.GetBoosterPrice(BoosterType.Hammer);
        UIBuyBoosterWindow popup = UIMainController.Instance.GetWindow<UIBuyBoosterWindow>("BuyBooster");
        popup.SetData(BoosterType.Hammer, price).OpenPopup(par => { ProcessBuyPopupCallback(par); });
    }

    public void OnButtonClickAction()
    {
        if (ControlAssistant.main._locked)
            return;

        AudioAssistant.Shot("TileTap");
        if (GameController.HasInstance)
        {
            var boosterCount = GameController.Instance.GetBoosterCount(BoosterType.Hammer);
            // With no stock the click never toggles selection; it returns at once, and the buy
            // window's callback does the refresh.
            if (boosterCount <= 0)
            {
                if (!lockedAddButton)
                {
                    var price = GameController.Instance.BoostersSettings.GetBoosterPrice(BoosterType.Hammer);
                    UIBuyBoosterWindow popup = UIMainController.Instance.GetWindow<UIBuyBoosterWindow>("BuyBooster");
                    popup.SetData(BoosterType.Hammer, price).OpenPopup(par => { ProcessBuyPopupCallback(par); });
                }

                return;
            }

            var isActive = GameController.Instance.IsBoosterSelected(BoosterType.Hammer);
            if (isActive)
            {
                // Deselecting restores default input handling.
                ControlAssistant.main.SetVisitor(DefaultHandlerVisitor.GetInstance());
                GameController.Instance.DeselectBooster(BoosterType.Hammer);
            }
            else
            {
                // Board input now goes through the hammer handler until the hammer is deselected.
                ControlAssistant.main.SetVisitor(HammerBoosterHandlerVisitor.GetInstance());
                GameController.Instance.SelectBooster(BoosterType.Hammer);
                if (GameController.Instance.IsBoosterSelected(BoosterType.Swap))
                    GameController.Instance.DeselectBooster(BoosterType.Swap);
            }

            // Refresh applies the swap lock and HUD state for the new selection before the panel
            // is refreshed and hidden.
            Refresh();
            HUDController.RefreshBoosterButtons();
            HUDController.HideBoosterButtonsActiv();
        }
    }

    private void ShowBankPopup(int amount)
    {
        var bankPopup = UIMainController.Instance.GetWindow<UIBankPopup>("BankPopup");
        // When the bank popup calls back, the buy window opens again so the purchase can be
        // retried.
        bankPopup.OpenPopup("match3", "boosters_on_level", GiftAnaliticsUtils.GetBoosterNameById(BoosterType.Hammer), x => OnBoosterAddClick());
    }

    public void Refresh()
    {
        if (GameController.HasInstance)
        {
            var boosterCount = GameController.Instance.GetBoosterCount(BoosterType.Hammer);
            var selected = GameController.Instance.IsBoosterSelected(BoosterType.Hammer);
            
            // The button shows the stock count and the selected look.
            uiButton.SetState(boosterCount, selected);

            if (selected)
            {
                ControlAssistant.LockSwap();
                HUDController.DisablePauseButton();
                HUDController.BlurSlots();
            }
            else
            {
                ControlAssistant.UnlockSwap();
                // Pause and blur are left alone while the swap booster is selected, since its
                // button set them too.
                if(!GameController.Instance.IsBoosterSelected(BoosterType.Swap))
                {
                    HUDController.EnablePauseButton();
                    HUDController.UnblurSlots();
                }
            }
        }
        else
        {
            // With no GameController, the button shows zero stock and unselected.
            uiButton.SetState(0, false);
        }
    }

    private void ProcessBuyPopupCallback(PopupCallbackParameters par)
    {
        if (par.CallbackType == PopupCallbackType.Accepted)
        {
            // CustomData is unboxed as an int; without it one booster is bought.
            var amount = par.CustomData == null ? 1 : (int) par.CustomData;
            if (!GameController.Instance.TryBuyBoosters(BoosterType.Hammer, amount, true))
            {
                // A failed purchase skips the refresh; the count is unchanged.
                ShowBankPopup(amount);
                return;
            }
        }

        // Reached after a purchase, a decline or any other callback type, so the count shown is
        // always updated.
        Refresh();
    }
}
