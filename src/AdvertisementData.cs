/*
 * Saves and restores AdvertisementManager's list of play type and time entries: Update takes the
 * manager's list, and Apply hands a saved list back and fills defaults if needed.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class AdvertisementData : BaseData
{
    public List<SAdvertisement> advertisements = new List<SAdvertisement>();

    [Serializable]
    public struct SAdvertisement
    {
        public PlayType playType;
        public int time;
    }

    public AdvertisementData() : base()
    {
    }

    public override void Update()
    {
        // This assigns the manager's list object itself, so this section and the manager then
        // share one list.
        advertisements = MonoSingleton<AdvertisementManager>.Instance.advertisements;
    }

    public override void Apply()
    {
        if (!MonoSingleton<AdvertisementManager>.HasInstance)
        {
            return;
        }

        // An empty saved list leaves the manager's current list in place.
        if (advertisements.Count > 0)
            MonoSingleton<AdvertisementManager>.Instance.advertisements = this.advertisements;

        if (!MonoSingleton<AdvertisementManager>.Instance.isFilled)
            MonoSingleton<AdvertisementManager>.Instance.FillDefaultList();
    }
}
