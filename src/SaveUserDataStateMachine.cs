/*
 * Two save sections. AnalyticsData holds session and retention stats, and its Update and Apply do
 * nothing, so its values change only where other code sets them. AreaData records each animal
 * area's key and completion and unlocks the matching journal entries on Apply.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class AnalyticsData : BaseData
{
    [Serializable]
    public struct SAnalytics
    {
        public int firstEntryTime;
        public bool isAdWatched;
        public int sessionsCount;

        public bool day1Retention;
        public bool day7Retention;
        public bool day30Retention;

        public int checkEntryTime;
        public int lastEntryTime;
    }

    public SAnalytics analyticsStats = new SAnalytics();

    public AnalyticsData() : base()
    {

    }

    public override void Update()
    {
    }

    public override void Apply()
    {
    }
}





[Serializable]
public class AreaData : BaseData
{
    [Serializable]
    public struct SAreaData
    {
        /// <summary>
        /// key is a view over k: setting it converts through StringToNumberLibrary.KeyToId and
        /// stores the result in k, and reading converts back with IdToKey, so the serialized form
        /// holds only k and c.
        /// </summary>
        public string key
        {
            get
            {
                return ResourceManager.GetStringToNumberLibrary().IdToKey(k);
            }

            set
            {
                k = ResourceManager.GetStringToNumberLibrary().KeyToId(value);
            }
        }

        public string k;
        
        public bool c;
    }

    public List<SAreaData> areas = new List<SAreaData>();




    public AreaData() : base()
    {
    }

    public override void Update()
    {
        areas.Clear();

        var journalAnimalData = MonoSingleton<GameController>.Instance.Journal.GetJournalAnimalAreas();

        foreach (var km in MonoSingleton<GameController>.Instance.AnimalAreaController.animalAreas)
        {
            var area = km.Value;
            var s = new SAreaData();
            s.key = area.key;
            // c is true when the area's quest pack reports complete.
            s.c = area.questPack.PackIsComplete();
            areas.Add(s);
        }
    }

    public override void Apply()
    {
        base.Apply();

        var journalAnimalData = MonoSingleton<GameController>.Instance.Journal.GetJournalAnimalAreas();

        foreach (var area in areas)
        {
            // Saved areas absent from the journal are logged as errors and skipped; found ones are
            // set unlocked and never locked again here.
            if (journalAnimalData.ContainsKey(area.key))
            {
                var animalArea = journalAnimalData[area.key];
                
                animalArea.Unlocked = true;
            }
            else
            {
                UnityEngine.Debug.LogError("NOT FOUND IN journalAnimalData: " + area.key);
            }
        }
    }
}
