/*
 * Pre-level window for a match-3 level. On open it fills a progress bar for the level's quest
 * group, rebuilds one task row per level goal, refreshes the booster buttons and may start the
 * tutorial for a newly unlocked booster. Booster clicks toggle selection, or open a buy popup when
 * none are owned. An accepted buy spends coins through GameController, or falls back to the bank
 * popup. Starting the level and the buy path close the window through base.CloseWindow, which
 * skips this class's own close steps.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Core;
using Assets.Scripts.Quests;
using Match3Engine;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Assets.Scripts.Analytics;
using Gifts;


public class UIMatch3TaskWindow : UIBaseWindow
{
    public RectTransform LevelTasksContainer;
    public GameObject LevelTaskTemplate;

    public Slider progressBarSlider;
    public UIStartLevelWProgressElement ProgressLineElementTemplate;
    
    private List<UIStartLevelWProgressElement> progressLineElements = new List<UIStartLevelWProgressElement>();

    public List<UIBoosterElement> boosterElements;
    
    public TMP_Text countBar;
    public TMP_Text textBoosters;

    private void InitProgressBar()
    {
        var questId = LevelLoadController.QuestId;
        var match3Type = LevelLoadController.Match3Type;
        int globalCurrentLevel = LevelLoadController.LevelNumber;

        Slider bar = progressBarSlider.GetComponent<Slider>();
        QuestGroup group = MonoSingleton<QuestSystem>.Instance.GetQuestGroupByQuestName(questId);
        // The current level in the group minus one is the number of levels passed. At level 4 of a
        // 10-level group, the bar sits at 3 and the text reads "3/10".
        int levelPassed = group.GetCurrentLevel(questId, globalCurrentLevel) - 1;

        bar.minValue = 0;
        bar.maxValue = group.GetTotalMatch3Levels();
        bar.value = levelPassed;

        countBar.text = $"{levelPassed}/{group.GetTotalMatch3Levels()}";
    }

    public override void OpenWindow()
    {
        InitProgressBar();
        
        Dictionary<string, KeyValuePair<int, int>> tasks = LevelLoadController.GetLevelTasks();
        
        textBoosters.text = $"- - - - {Language.Get("TasksForLevelWindow.Boosters", "Common")} - - - -";
        
        //clear
        foreach (Transform item in LevelTasksContainer )
        {
            // Destroy takes effect at the end of the frame, so the old rows stay as children until
            // then, alongside the new rows added below.
            Destroy(item.gameObject);
        }

        if (tasks != null)
        {
            // Each value pairs a task id, used for the icon and localization key, with its
            // required count. The count picks the plural form and is inserted with spaces around
            // it, so 5 becomes " 5 ".
            foreach (var VARIABLE in tasks)
            {
                GameObject item = Instantiate(LevelTaskTemplate, LevelTasksContainer, false);
                UICollectTaskInfo element = item.GetComponent<UICollectTaskInfo>();
                element.SetIcon(VARIABLE.Value.Key);
                string localizationKey = LevelLoadController.GetLocalizationStringStatic(VARIABLE.Value.Key);
                string pluralized = LocalizationUtils.GetPluralized(localizationKey, "Match3", VARIABLE.Value.Value);
                element.SetData(string.Format(pluralized, $" {VARIABLE.Value.Value} "), VARIABLE.Value.Value);
            }
        }

        UpdateBoosters();
        CheckForFUE();
        
        base.OpenWindow();
    }

    public override void CloseWindow()
    {
         // Before closing, the game HUD is shown again if a GameUI window exists.
         if(UIMainController.Instance.HasWindow("GameUI"))
         {
             UIGameWindow gameUI = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");

             if (gameUI != null)
             {
                gameUI.ShowHUD();
             }
        }

        base.CloseWindow();
        // Closing this window while Match3Scene is loaded leaves the level through
        // QuitMatch3Level.
        if (MonoSingleton<SceneLoader>.Instance.CurrentSceneName == "Match3Scene")
        {
            MonoSingleton<GameController>.Instance.QuitMatch3Level();
        }
    }

    public void StartLevel()
    {
        // Without a SceneLoader the Match3 scene is loaded directly. Otherwise the loader starts
        // it and only the base close runs, so the HUD restore and QuitMatch3Level are skipped.
        if (MonoSingleton<SceneLoader>.Instance == null) {SceneManager.LoadScene("Match3Scene"); return;}

        MonoSingleton<SceneLoader>.Instance.TryStartMatch3();
        base.CloseWindow();
    }

    public void OnBoosterButtonClick(UIBoosterElement booster)
    {
        OnBoosterButtonClick(booster.boosterType);
    }

    public void OnBoosterButtonClick(BoosterType type)
    {
        // Clicks do nothing when there is no GameController or the booster is locked.
        if(!GameController.HasInstance) return;

        if(MonoSingleton<GameController>.Instance.IsBoosterLocked(type)) return;

        // With none owned, the click becomes a purchase: the buy popup opens, this window closes
        // through the base close, and OpenWindowInQueue is called.
        if (MonoSingleton<GameController>.Instance.GetBoosterCount(type) == 0)
        {
            OnBoosterAddClick(type);
            base.CloseWindow();
            OpenWindowInQueue();

            return;
        }

        // Otherwise the click toggles selection, and the buttons are refreshed to show it.
        if (MonoSingleton<GameController>.Instance.IsBoosterSelected(type))
        {
            MonoSingleton<GameController>.Instance.DeselectBooster(type);
        }
        else
        {
            MonoSingleton<GameController>.Instance.SelectBooster(type);
        }

        UpdateBoosters();
    }

    public void OnBoosterAddClick(UIBoosterElement booster)
    {
        OnBoosterAddClick(booster.boosterType);

        base.CloseWindow();
        OpenWindowInQueue();
    }

    private void OnBoosterAddClick(BoosterType booster)
    {
        var popup = UIMainController.Instance.GetWindow<UIBuyBoosterWindow>("BuyBooster").SetData(booster, MonoSingleton<GameController>.Instance.BoostersSettings.GetBoosterPrice(booster));
        // The popup's result is handled together with the booster type the popup was opened for.
        popup.OpenPopup(par => ProcessBuyPopupCallback(booster, par));
    }

    private void ProcessBuyPopupCallback(BoosterType booster, PopupCallbackParameters par)
    {
        if(!GameController.HasInstance) return;

        // Only an accepted popup buys; any other result just refreshes the booster buttons.
        if (par.CallbackType == PopupCallbackType.Accepted)
        {
            switch (booster)
            {
                case BoosterType.TntBomb:
                case BoosterType.TwoBombs:
                case BoosterType.DynamiteAndLightning:
                case BoosterType.Bomb1X3:
                case BoosterType.Bomb2AndBomb3:
                case BoosterType.Bomb4:
                case BoosterType.Bomb5X2:
                    // The popup's CustomData is passed as an int to TryBuy3Boosters. On success
                    // the coin spend is reported with the booster's price and the booster is
                    // selected; otherwise the bank popup opens. Booster types not listed here are
                    // never bought.
                    if (MonoSingleton<GameController>.Instance.TryBuy3Boosters(booster, false, (int)par.CustomData))
                    {
                        var boosterName = GiftAnaliticsUtils.GetBoosterNameById(booster);
                        
                        CommonEventsSender.CoinsSpent(boosterName, "match3", "boosters_pre_level", MonoSingleton<GameController>.Instance.BoostersSettings.GetBoosterPrice(booster));
                        MonoSingleton<GameController>.Instance.SelectBooster(booster);
                    }
                    else
                    {
                        ShowBankPopup(booster);
                    }
                    break;
            }
        }

        UpdateBoosters();
    }

    private void ShowBankPopup(BoosterType booster)
    {
        // When the bank popup reports back, the buy popup opens again for the same booster.
        UIMainController.Instance.GetWindow<UIBankPopup>("BankPopup")
            .OpenPopup("match3", "boosters_pre_level", GiftAnaliticsUtils.GetBoosterNameById(booster), x => OnBoosterAddClick(booster)); 
    }

    private void UpdateBoosters()
    {
        // Without a GameController the buttons are left as they are.
        if (MonoSingleton<GameController>.HasInstance)
        {
            foreach (var boosterElement in boosterElements)
                boosterElement.UpdateElement();
        }
    }

    private UIBoosterElement GetBoosterElementByType(BoosterType type)
    {
        foreach (var booster in boosterElements)
        {
            if (booster.boosterType == type)
                return booster;
        }

        return null;
    }

    private void CheckForFUE()
    {
        BoosterType booster;
        // Runs only when this level unlocks a new booster whose tutorial is still scheduled. The
        // booster is marked unlocked in stored data and the schedule is cleared so the tutorial
        // shows once, then the GameFUE window is opened and loaded with it.
        if (MonoSingleton<GameController>.Instance.BoostersSettings.IsNewBoosterUnlocked(
            Match3Engine.LevelLoadController.LevelNumber,
            Match3Engine.LevelLoadController.Match3Type,
            Match3Engine.LevelLoadController.QuestId,
            out booster))
        {
            var fueName = MonoSingleton<GameController>.Instance.FUE.GetUnlockBoosterFUEKey(booster);
            if (MonoSingleton<GameController>.Instance.FUE.IsFUEScheduled(fueName))
            {
                MonoSingleton<StorageController>.Instance.data.fueData.UnlockBooster(booster);
                MonoSingleton<GameController>.Instance.FUE.ClearScheduledFUE(fueName);

                var gameFue = UIMainController.Instance.GetWindow<UIGameFUEWindow>("GameFUE");
                gameFue.OpenWindow();
                gameFue.LoadFUE(fueName);
            }
        }
    }
    
    private IEnumerator MoveLevelIconOnTop(UIStartLevelWProgressElement element, HorizontalLayoutGroup layout,
        ContentSizeFitter sizefiter)
    {
        foreach (var progressLineElement in progressLineElements)
        {
            progressLineElement.transform.SetSiblingIndex(progressLineElements.IndexOf(progressLineElement));
        }

        yield return null;
        sizefiter.enabled = false;
        layout.enabled = false;
        element.transform.SetAsLastSibling();
    }
}
