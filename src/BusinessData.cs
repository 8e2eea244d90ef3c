/*
 * Snapshots every item of GameController's BuildManager into a flat list and writes the values
 * back onto the items it finds by name. Timed items carry a start time and daily items a counter
 * and day. Level, build zone and current upgrade progress are stored for every item, and the
 * manager's available and upgradeFUEWatched flags are saved and restored with them.
 */
using System;
using System.Collections.Generic;
using Business;

[Serializable]
public class BusinessData : BaseData
{
	
    /// <summary>
    /// Flat serializable form of one business item; fields that do not apply to an item's kind stay
    /// at their default of zero.
    /// </summary>
    [Serializable]
    public struct BusinessItem
    {
        public string name;
        public Business.BusinessItem.State state;
        public int startTime;
        public int counter;
        public int day;
        public int buildZoneID;
        public int level;
        public int currentProgress;
    }

	public bool available;
    public bool upgradeFUEWatched;
    public List<BusinessItem> business = new List<BusinessItem>();

	public BusinessData() : base()
	{

	}
	
    public override void Update()
    {
        base.Update();
        // Clearing first keeps repeated Update calls from appending duplicate entries.
        business.Clear();

        var buildManager = MonoSingleton<GameController>.Instance.BuildManager;

        available = buildManager.available;
        upgradeFUEWatched = buildManager.upgradeFUEWatched;

        foreach (var item in MonoSingleton<GameController>.Instance.BuildManager.items)
        {
            var businessItem = new BusinessItem();
            businessItem.name = item.name;
            businessItem.state = item.state;
        
            var timedBusinessItem = item as TimedBusinessItem;
            if(timedBusinessItem != null)
            {
                businessItem.startTime = timedBusinessItem.startTime;  
            }
            
            var dailyBusinessitem = item as DailyBusinessItem;
            if (dailyBusinessitem != null)
            {
                businessItem.counter = dailyBusinessitem.counter;
                businessItem.day = dailyBusinessitem.day; 
            }
            
            // The build zone is stored only for built items, so every other item saves zero.
            if(item.state == Business.BusinessItem.State.Built)
            {
                businessItem.buildZoneID = item.buildZoneID;
            }
            
            businessItem.level = item.level;
            
            // Progress is saved only when the item has a current upgrade item; otherwise it stays
            // zero.
            var upgradeItem = item.GetCurrentUpgradeItem();
            if(upgradeItem != null)
            {
                businessItem.currentProgress = upgradeItem.upgrade.currentProgress;
            }
            
            business.Add(businessItem);
        }
    }

    public override void Apply()
    {
        base.Apply();
        // Apply does nothing when the manager or its item list is missing.
        if (MonoSingleton<GameController>.Instance.BuildManager == null)
        {
            return;
        }

        if (MonoSingleton<GameController>.Instance.BuildManager.items == null)
        {
            return;
        }

        MonoSingleton<GameController>.Instance.BuildManager.available = available;
        MonoSingleton<GameController>.Instance.BuildManager.upgradeFUEWatched = upgradeFUEWatched;

        foreach (var businessItem in business)
        {
            var build = MonoSingleton<GameController>.Instance.BuildManager.GetItemWithName(businessItem.name);

            // Saved entries whose name no longer matches an item are skipped.
            if (build == null)
            {
                continue;
            }

            // These casts mirror Update: timed items get back their start time, and daily items
            // get back their day and counter.
            if (build is TimedBusinessItem)
            {
                ((TimedBusinessItem) build).startTime = businessItem.startTime;
            }
            else if (build is DailyBusinessItem)
            {
                ((DailyBusinessItem) build).day = businessItem.day;
                ((DailyBusinessItem) build).counter = businessItem.counter;
            }

            build.state = businessItem.state;
            build.level = businessItem.level;
            // Restored unconditionally, so an item that was saved while not built gets zone zero.
            build.buildZoneID = businessItem.buildZoneID;

            // The upgrade item is looked up after state and level are restored, and progress is
            // written only if one exists.
            var upgradeItem = build.GetCurrentUpgradeItem();
            if (upgradeItem != null)
            {
                upgradeItem.upgrade.currentProgress = businessItem.currentProgress;
            }
        }
    }  
}
