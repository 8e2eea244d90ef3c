/*
 * Counts steps toward an upgrade goal. A step comes from completing the matching match-3 level or
 * from paying a price, and stops once currentProgress reaches progress. currentProgress is not
 * serialized, so it starts at 0 on each load, while progress and the level type and key come from
 * serialized data.
 */
using System;
using Assets.Scripts.Cutscene;
using UnityEngine;
using UnityEngine.Events;

[Serializable]
public class UpgradableItem
{
	[NonSerialized]
	public int currentProgress;
    public int progress;
    public Match3Engine.Match3Type match3Type;
    public string match3TypeKey;

    /// <summary>
    /// The level starts only while the goal is unfinished. onPlay runs only when a level was
    /// actually started.
    /// </summary>
    public virtual void PlayLevel(UnityAction onPlay = null)
    {
        if (currentProgress < progress)
        {
            var ui = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");

            ui.OnStartMatch3ButtonClick(match3Type, match3TypeKey);
            EventHelper.SafeCall(onPlay);
        }
    }

    public virtual void TryIncreaseProgressByLevelComplete(Match3Engine.Match3Type type, string key, UnityAction onLevel = null)
    {
        // A step is counted only for a level whose type and key both match this item.
        if (currentProgress < progress && match3Type == type && match3TypeKey == key)
        {
            currentProgress ++;
            EventHelper.SafeCall(onLevel);
        }
    }

    public virtual void TryIncreaseProgressByBuy(Price price, UnityAction onBuy = null)
    {
        // Because the check short-circuits, currency is charged only while the goal is unfinished.
        // A failed charge adds no step.
        if (currentProgress < progress && GameController.Instance.TrySubstractCurrency(price.value, price.currencyType))
        {
            currentProgress ++;
            EventHelper.SafeCall(onBuy);

            var additionalMatch3Data = GameController.Instance.GetMatch3Data(match3TypeKey, match3Type);

            if (additionalMatch3Data != null)
            {
                // Buying a step also raises the stored level counter of that match-3 data, if it
                // exists.
                additionalMatch3Data.l++;
            }
        }
    }
}
