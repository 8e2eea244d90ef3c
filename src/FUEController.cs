/*
 * Decides when first-use tutorials are queued and when they are shown. The constructor builds,
 * once, a list of SchedulableFUE entries from game settings and the match-3 tutorial storage, each
 * pairing a name with a schedule test and a show test. TryScheduleNewFUE adds names to the
 * scheduled list in saved progress when their schedule test passes. TryShowScheduledFUE later
 * opens the GameFUE window for the first scheduled entry whose show test passes. The scheduled set
 * lives in StorageController progress, so anything else reading that list shares it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Core;
using Match3Engine;

public class FUEController
{
    private List<SchedulableFUE> _schedulableFUEs = new List<SchedulableFUE>();

    public FUEController()
    {        
        InitSchedulableFUEs();
    }

    /// <summary>
    /// Every entry that is not yet scheduled and whose condition holds is added, so one call may
    /// schedule several tutorials.
    /// </summary>
    public void TryScheduleNewFUE()
    {
        foreach (SchedulableFUE schedulableFue in _schedulableFUEs)
        {
            if (!IsFUEScheduled(schedulableFue.Name) && schedulableFue.ShouldScheduleFUE())
            {
                ScheduleFUE(schedulableFue.Name);
            }
        }
    }

    /// <summary>
    /// Entries are checked in list order, so the earliest-added ready entry wins; its name is
    /// removed from the scheduled list before the window opens.
    /// </summary>
    public void TryShowScheduledFUE()
    {
        foreach (SchedulableFUE schedulableFue in _schedulableFUEs)
        {
            if (IsFUEScheduled(schedulableFue.Name) && schedulableFue.ShouldShowFUE())
            {
                ClearScheduledFUE(schedulableFue.Name);

                UIGameFUEWindow gameFUEWindow = UIMainController.Instance.GetWindow<UIGameFUEWindow>("GameFUE");

                gameFUEWindow.OpenWindow();
                gameFUEWindow.LoadFUE(schedulableFue.Name);

                // At most one tutorial is shown per call.
                break;
            }
        }
    }
    
    public void ScheduleFUE(string fueName)
    {
        // The Contains check keeps each name in the progress list at most once.
        if (!MonoSingleton<StorageController>.Instance.Progress.ScheduledFUEs.Contains(fueName))
        {
            MonoSingleton<StorageController>.Instance.Progress.ScheduledFUEs.Add(fueName);
        }
    }

    public void ClearScheduledFUE(string fueName)
    {
        MonoSingleton<StorageController>.Instance.Progress.ScheduledFUEs.Remove(fueName);
    }

    public bool IsFUEScheduled(string fueName)
    {
        return MonoSingleton<StorageController>.Instance.Progress.ScheduledFUEs.Contains(fueName);
    }

    public string GetUnlockBoosterFUEKey(BoosterType boosterType)
    {
        // The enum name is lower-cased, so a value named Bomb would give unlock_booster_bomb.
        return string.Format("unlock_booster_{0}", boosterType.ToString().ToLower());
    }

    private void InitSchedulableFUEs()
    {
        GameSettings settings = ResourceManager.GetGameSettings();

        // Init buliding recustomization FUE.
        if (!string.IsNullOrEmpty(settings.fueRecustomizationName))
        {
            _schedulableFUEs.Add(new SchedulableFUE(settings.fueRecustomizationName, () =>
            {
                // Matches the level right after the configured one; e.g. a configured level of 5
                // schedules when the current match-3 level is 6.
                return GameController.Instance.GetMatch3Level() == settings.fueRecustomizationMatch3Level + 1;
            }, () =>
            {
                var bld = GameController.Instance.Locations.GetBuildingByName(settings.fueRecustomizationBuildingName);

                return bld.IsCustomizable();
            }));
        }

        // Init history photos FUE
        if (!string.IsNullOrEmpty(settings.fueHistoryPhotosName))
        {
            _schedulableFUEs.Add(new SchedulableFUE(settings.fueHistoryPhotosName, () => 
            {
                return GameController.Instance.GetMatch3Level() == settings.fueHistoryPhotosMatch3Level + 1;
            }, () => 
            {
                return true;
            }));
        }

        // Init FUE storage
        FueMatch3Storage storage = ResourceManager.GetGameFueStorage();
        // Storage entries are added after the settings-based ones, so they come later in the show
        // order.
        if (storage != null)
        {
            for (int i = 0; i < storage.fues.Count; i++)
            {
                FUEMatch3Data fueData = storage.fues[i];

                // fueData is declared inside the loop, so each lambda captures its own entry
                // rather than the last one.
                _schedulableFUEs.Add(new SchedulableFUE(fueData.name, () => 
                {
                    // Only the first condition is read: the tutorial is scheduled when its level
                    // equals the current level for that condition's match-3 key and type.
                    return fueData.conditions[0].level == GameController.Instance.GetMatch3Level(fueData.conditions[0].match3Key, fueData.conditions[0].match3Type);
                }, () =>
                {
                    // Shown only while saved FUE data does not report this name as completed.
                    return !MonoSingleton<StorageController>.Instance.data.fueData.IsFueCompleted(fueData.name);
                }));
            }
        }
    }
}


/// <summary>
/// Wraps a tutorial name with two deferred checks; the delegates run anew on every call, so they
/// see the game state at that moment.
/// </summary>
public class SchedulableFUE
{
    private Func<bool> _shouldSheduleCondition;
    private Func<bool> _shouldLoadCondition;

    public SchedulableFUE(string fueName, Func<bool> shouldScheduleCondition, Func<bool> shouldLoadCondition)
    {
        Name = fueName;
        _shouldSheduleCondition = shouldScheduleCondition;
        _shouldLoadCondition = shouldLoadCondition;
    }

    public string Name { get; private set; }

    public bool ShouldScheduleFUE()
    {
        return _shouldSheduleCondition();
    }

    public bool ShouldShowFUE()
    {
        return _shouldLoadCondition();
    }
}
