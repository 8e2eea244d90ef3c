/*
 * Decides once per local calendar day whether the player gets a daily bonus, and opens the reward
 * popup. Refresh runs at start and on focus messages. It needs reliable server time and loaded
 * settings, and then RefreshBonusSystem compares today with the stored last-bonus date and updates
 * the streak counter kept in StorageController progress. The counter indexes dailyBonuses:
 * CreateReward shows the reward for the current index and then increments it, and each branch
 * saves progress afterward.
 */
using Assets.Scripts.Core;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace DailyBonus
{
  public class DailyBonusController : MonoSingleton<DailyBonusController>
  {
    private void Start()
    {
      Refresh();
    }

    private void OnApplicationFocus()
    {
      Refresh();
    }

    public void Refresh()
    {
      var serverTime = GameServer.Instance.GetServerTime();
      var bonusData = LoadBonusData();

      // Without reliable server time or the settings asset, the day check is skipped entirely. The
      // status is logged only in debug mode.
      if (serverTime.status != GameServerTimerStatus.Reliable || bonusData == null)
      {
        if(ResourceManager.GetGeneralSettings().DebugMode)
          Debug.LogError("GameServerTimerStatus: " + serverTime.status);
        return;
      }
      RefreshBonusSystem(bonusData, serverTime);
    }

    public DailyBonusSettings LoadBonusData()
    {
      return AssetBundlesLoader.Instance.GetBundleAssetByName<DailyBonusSettings>("settings", "DailyBonusSettings", true);
    }

    public int GetLastDailyBonusReceivedDate()
    {
      return StorageController.Instance.Progress.LastTimeUpdatedDailyBonus;
    }

    public bool IsLocalSystemActivated()
    {
      return ResourceManager.GetGeneralSettings().environment != GeneralSettings.Environment.Production && ResourceManager.GetGameSettings().activateLocalBonusSystem;
    }

    private void CreateReward(DailyBonusSettings data)
    {
      int prevDay = StorageController.Instance.Progress.DailyBonusCounter;
      StorageController.Instance.Progress.DailyBonusCounter++;
      ShowDailyBonusWindow(prevDay);
    }

    public BaseReward GetReward(int day)
    {
      var bonusData = LoadBonusData();

      if (bonusData == null) return null;

      // day must be a valid index into dailyBonuses, and only the first entry of that day's sets
      // is used.
      var dailyBonusSet = bonusData.dailyBonuses[day];
      return BaseReward.CreateRewardByType(dailyBonusSet.sets[0].dailyBonusesType, dailyBonusSet.sets[0].value);
    }
    
    private void RefreshBonusSystem(DailyBonusSettings data, GameServerTimerResult serverTime)
    {
      var date = GetNewDate();
      var time = StorageController.Instance.Progress.LastTimeUpdatedDailyBonus;
      // A stored value of 0 means no bonus has been given yet, and it is treated as one day ago,
      // so the first run grants day 0. A same-day or earlier date gives 0 or less, and no branch
      // runs.
      var daysAgo = time > 0 ? (date - DateTimeUtils.UnixTimeToDateTime(time).Date).Days : 1;
      var counter = StorageController.Instance.Progress.DailyBonusCounter;

      if (daysAgo == 1)
      {
        StorageController.Instance.Progress.LastTimeUpdatedDailyBonus = DateTimeUtils.DateTimeToUnixTime(date);

        // Wraps back to the first bonus once the last one has been given.
        if (counter >= data.dailyBonuses.Count)
          StorageController.Instance.Progress.DailyBonusCounter = 0;

        CreateReward(data);
        StorageController.Instance.SaveAll(false);
      }
      else if (daysAgo == 2)
      {
        StorageController.Instance.Progress.LastTimeUpdatedDailyBonus = DateTimeUtils.DateTimeToUnixTime(date);
        // Missing one day drops the counter to the start of its block of circleStep days. With
        // circleStep 7, a counter of 10 gives (9/7)*7 = 7, and a counter of 7 gives (6/7)*7 = 0.
        counter = ((counter - 1) / data.circleStep) * data.circleStep;
        StorageController.Instance.Progress.DailyBonusCounter = counter;

        CreateReward(data);
        StorageController.Instance.SaveAll(false);
      }
      else if(daysAgo > 2)
      {
        StorageController.Instance.Progress.LastTimeUpdatedDailyBonus = DateTimeUtils.DateTimeToUnixTime(date);
        StorageController.Instance.Progress.DailyBonusCounter = 0;

        //daysAgo > 2, time to reset!

        CreateReward(data);
        StorageController.Instance.SaveAll(false);
      }
    }

    public void ShowDailyBonusWindow(int currentDay)
    {
      var popup = UIMainController.Instance.GetWindow<UIDailyBonusPopup>("DailyBonusPopup");
      // currentDay is the counter before the increment, so the popup gets that day's reward along
      // with the already incremented counter.
      popup.SetModel(GetReward(currentDay), StorageController.Instance.Progress.DailyBonusCounter);

      popup.OpenWindow();
    }

    private int GetDaysAgo()
    {
      return (GetNewDate() - DateTimeUtils.UnixTimeToDateTime(StorageController.Instance.Progress.LastTimeUpdatedDailyBonus).Date).Days;
    }

    private System.DateTime GetNewDate()
    {
      var deltaTimeServerLocal = System.DateTime.Now - System.DateTime.UtcNow;
      // Uses server time unless the non-production local system is active. It then shifts by the
      // device's current local-minus-UTC offset before truncating to a date.
      var unixTimeNew = !IsLocalSystemActivated() ? GameServer.Instance.GetServerTime().value : DateTimeUtils.GetCurrentTime();
      var date = DateTimeUtils.UnixTimeToDateTime(unixTimeNew).Add(deltaTimeServerLocal);
      return date.Date;
    }
  }
}
