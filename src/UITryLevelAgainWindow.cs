/*
 * Retry screen after a lost level. Opening and closing both clear the selected boosters, and
 * opening also refreshes the booster elements and plays the lose sound. A booster button toggles
 * selection when the player owns some, or opens a purchase popup when the count is zero. An
 * accepted purchase of a pack type buys and selects it, or opens the bank when buying fails; the
 * bank's callback then reopens the purchase popup for that booster. Retry reloads the current
 * level only when at least one heart remains.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Match3Engine;
using Assets.Scripts.Analytics;

public class UITryLevelAgainWindow : UIBaseWindow {

    public TMP_Text boosters;
    public List<UIBoosterElement> boosterElements;

    public override void OpenWindow() {
        // Clearing on open means no booster selection from before this window carries into the
        // retry.
        if(GameController.HasInstance)
            GameController.Instance.ClearSelectedBoosters();
        base.OpenWindow();
        UpdateBoosters();

        AudioAssistant.ShotWithFadeMusic("YouLose", 0.5f, 3f, -3f);
    }

    public override void CloseWindow() {
        if(GameController.HasInstance)
            GameController.Instance.ClearSelectedBoosters();
        base.CloseWindow();
    }

    public void SetData() {
        boosters.text = string.Format("{0} {1} {0}", "- - - -", Language.Get("TasksForLevelWindow.Boosters", "Common"));
    }

    /// <summary>
    /// Reloads the current level without checking hearts.
    /// </summary>
    public void ButtonAdvertisementAction() {
        LevelLoadController.LoadCurrLevel();
        FieldCamera.Instance.ShowField();
        HUDController.HideInventory();
        HUDController.ShowHUD();
        CloseWindow();
    }

    public void ButtonRetryAction() {
        if(IsWindowVisible()) {
            // With no hearts left, the window just closes without reloading.
            if(GameController.Instance.GetHearts() >= 1) {
                LevelLoadController.LoadCurrLevel();
                FieldCamera.Instance.ShowField();
                HUDController.HideInventory();
                HUDController.ShowHUD();
            }
            CloseWindow();
        }
    }

    public void ButtonCloseAction() {
        if(IsWindowVisible()) {
            GameController.Instance.QuitMatch3Level();
            CloseWindow();
        }
    }

    public void OnBoosterButtonClick(UIBoosterElement booster) {
        OnBoosterButtonClick(booster.boosterType);
    }

    public void OnBoosterAddClick(UIBoosterElement booster) {
        OnBoosterAddClick(booster.boosterType);
    }

    public void OnBoosterAddClick(BoosterType booster) {
        UIBuyBoosterWindow win = UIMainController.Instance.GetWindow<UIBuyBoosterWindow>("BuyBooster");
        win.SetData(booster, GameController.Instance.BoostersSettings.GetBoosterPrice(booster)).OpenPopup(par => {
            ProcessBuyPopupCallback(booster, par);
        });
    }

    public void OnBoosterButtonClick(BoosterType type) {
        if(!GameController.HasInstance) {
            return;
        } 
        // Locked boosters ignore taps, and owned boosters toggle between selected and deselected.
        if(GameController.Instance.IsBoosterLocked(type)) {
            return;
        } 
        if(GameController.Instance.GetBoosterCount(type) == 0) {
            UIBuyBoosterWindow win = UIMainController.Instance.GetWindow<UIBuyBoosterWindow>("BuyBooster");
            win.SetData(type, GameController.Instance.BoostersSettings.GetBoosterPrice(type)).OpenPopup(par => {
                ProcessBuyPopupCallback(type, par);
            });
        } else {
            if(GameController.Instance.IsBoosterSelected(type)) {
                GameController.Instance.DeselectBooster(type);
            } else {
                GameController.Instance.SelectBooster(type);
            }
            UpdateBoosters();
        }
    }

    public void ShowBankPopup(BoosterType boosterType, bool is_noob = false) {
        string zone_id = "boosters_after_fail";
        if (is_noob) {
            zone_id = "noob_help";
		}

        // The bank gets zone "noob_help" in the noob case and "boosters_after_fail" otherwise.
        // Only the second case reopens the purchase popup when the bank's callback runs.
        UIMainController.Instance.GetWindow<UIBankPopup>("BankPopup").OpenPopup("match3", zone_id, Gifts.GiftAnaliticsUtils.GetBoosterNameById(boosterType), x => {
            if (!is_noob) {
                OnBoosterAddClick(boosterType);
            }
        });
    }

    public void UpdateBoosters() {
        if(GameController.HasInstance) {
            foreach(UIBoosterElement element in boosterElements) {
                element.UpdateElement();
            }
        }
    }

    public void ProcessBuyPopupCallback(BoosterType booster, PopupCallbackParameters par) {
        if(!GameController.HasInstance) {
            return;
        }
        // Only an accepted popup for one of the listed pack types buys anything, and
        // par.CustomData is cast to int for TryBuy3Boosters. Any other result or type just
        // refreshes the elements.
        if(par.CallbackType == PopupCallbackType.Accepted) {
            switch(booster) {
                case BoosterType.TwoBombs:
                case BoosterType.DynamiteAndLightning:
                case BoosterType.Bomb1X3:
                case BoosterType.Bomb2AndBomb3:
                case BoosterType.Bomb4:
                case BoosterType.Bomb5X2:
                case BoosterType.Bomb5:
                    if(GameController.Instance.TryBuy3Boosters(booster, false, (int)par.CustomData)) {
                        // After a successful buy, the booster is selected and the spend is
                        // reported using its price from the booster settings.
                        GameController.Instance.SelectBooster(booster);
                        CommonEventsSender.CoinsSpent(
                            Gifts.GiftAnaliticsUtils.GetBoosterNameById(booster), 
                            "match3",
                            "boosters_after_fail",
                            GameController.Instance.BoostersSettings.GetBoosterPrice(booster)
                        );
                    } else {
                        ShowBankPopup(booster);
                    }
                break;
            }
        }
        UpdateBoosters();
    }

    public override void TryCloseWindowByEscapeButton() {
        // Once the window is fully open, Escape maps to the close button, which quits the level.
        if(IsWindowCompletelyOpen()) {
            ButtonCloseAction();
        }
    }
}
