/*
 * Debug panel whose button handlers read text fields, apply each value to saved progress,
 * currency, camera or quest state, and then clear the field. Each numeric handler does nothing
 * when its field is empty. Text that is not a number makes int.Parse or float.Parse throw before
 * anything changes. Level and location changes are written with StorageController.SaveAll before
 * moving on.
 */
using Assets.Scripts.Core;
using Assets.Scripts.Quests;
using DG.Tweening;
using LogSystem;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

#pragma warning disable 649

public class UIChangeLevelMenu : MonoBehaviour
{
    public Toggle toogle;
    public TMP_InputField levelInput;
    public TMP_InputField coinsInput;
    public TMP_InputField currencyInput;
    public TMP_InputField maxZoomCameraInput;
    public TMP_InputField currentDayInput;
    public UISettingsWindow settingsWindow;

    public void SetLevel()
    {
        if (!string.IsNullOrEmpty(levelInput.text))
        {
            // With the toggle on, the level goes to the additional "Materials" match-3 entry; with
            // it off, it goes to the classic level.
            var type = toogle.isOn ? Match3Engine.Match3Type.Additional : Match3Engine.Match3Type.Classic;
            var key = toogle.isOn ? "Materials" : string.Empty;
            var newLevel = int.Parse(levelInput.text);
            if (type == Match3Engine.Match3Type.Additional)
            {
                // Finds the stored entry of the additional type keyed "Materials" and overwrites
                // its level field.
                var setLevel =
                    StorageController.Instance.data.progressData.additionalMatch3Levels.Find(x =>
                        x.t == Match3Engine.Match3Type.Additional && x.key == "Materials");
                setLevel.l = newLevel;
            }
            else
            {
                StorageController.Instance.data.progressData.Match3Level = newLevel;
            }

            StorageController.Instance.SaveAll(false);
            // Resets the toggle and the field so the next entry starts in classic mode.
            toogle.isOn = false;
            levelInput.text = string.Empty;
        }
    }

    public void SendLog()
    {
        if (LogManager.HasInstance) LogManager.Instance.UploadToServer(null);
        coinsInput.text = string.Empty;
    }

    public void AddCoins()
    {
        if (!string.IsNullOrEmpty(coinsInput.text))
        {
            GameController.Instance.AddCurrency(int.Parse(coinsInput.text), SoftCurrencyType.Coins);
            coinsInput.text = string.Empty;
        }
    }

    public void RemoveCoins()
    {
        if (!string.IsNullOrEmpty(coinsInput.text))
        {
            GameController.Instance.TrySpendCoins(int.Parse(coinsInput.text));
            coinsInput.text = string.Empty;
        }
    }


    public void AddCurrency()
    {
        if (!string.IsNullOrEmpty(currencyInput.text))
        {
            var amount = int.Parse(currencyInput.text);
            // The same amount is added to both Materials and Stars.
            GameController.Instance.AddCurrency(amount, SoftCurrencyType.Materials);
            GameController.Instance.AddCurrency(amount, SoftCurrencyType.Stars);
            currencyInput.text = string.Empty;
        }
    }

    public void ResetAllFUE()
    {
        StorageController.Instance.data.fueData.ResetAllFue();
    }

    public void SetMaxCameraZoom()
    {
        if (!string.IsNullOrEmpty(maxZoomCameraInput.text))
        {
            CameraController.Instance.maxOrthographicSize = float.Parse(maxZoomCameraInput.text);
            maxZoomCameraInput.text = string.Empty;
        }
    }

    public void CompleteLocation(string locationName)
    {
        // The chapter is switched first so that GetCurrentChapter below returns the new chapter
        // and the day is set on it. Without a day entry, the chapter's current day is not changed.
        QuestSystem.Instance.CurrentChaperId = locationName;

        var dayId = 1;
        if (!string.IsNullOrEmpty(currentDayInput.text))
        {
            dayId = int.Parse(currentDayInput.text);
            QuestSystem.Instance.GetCurrentChapter().CurrentDayId = dayId;
        }

        // Progress is saved before the garden scene loads and the game controller is reset.
        StorageController.Instance.SaveAll(false);
        SceneLoader.Instance.LoadGarden();
        GameController.Instance.Reset(false);
    }

    public void ClearKey()
    {
        GlobalStorageController.Instance.LocalStorage.ClearKeyChain();
    }

    public void OnLeaderButtonClick()
    {
        // Without a Google Play connection the button does nothing.
        if (!GplayServices.Connected)
        {
            return;
        }

        Social.ShowLeaderboardUI();
    }

    public void EnableNotification()
    {
        GameController.Instance.EnablePushNotifications();
    }

    public void DisableNotification()
    {
        GameController.Instance.DisablePushNotifications();
    }
}
