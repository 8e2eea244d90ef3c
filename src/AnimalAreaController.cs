/*
 * Builds a map from each animal area pack in the quest system to a new AnimalAreaData record under
 * the same key, and answers lookups from it; GetData and TryGetData find nothing until
 * LoadFromQuestSystem has run.
 */
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts.Quests;

public class AnimalAreaController
{
    public AnimalAreaData activeData;
    public Dictionary<string, AnimalAreaData>animalAreas = new Dictionary<string, AnimalAreaData>();

    public AnimalAreaData GetData(string key)
    {
        if (animalAreas.ContainsKey(key))
            return animalAreas[key];
        return null;
    }

    public bool TryGetData(string key, out AnimalAreaData data)
    {
        data = null;
        if (animalAreas.ContainsKey(key))
            data = animalAreas[key];

        // False both for a missing key and for a key stored with a null value.
        return data != null;
    }

    public void LoadFromQuestSystem(QuestSystem system)
    {
        foreach (KeyValuePair<string, AnimalAreaPack> pack in system.AnimalAreaPacks)
        {
            AnimalAreaData data = new AnimalAreaData()
            {
                key = pack.Key,
                questPack = pack.Value,

            };
            // Dictionary.Add throws on a key that is already present, so a second load into the
            // same controller fails at its first pack.
            animalAreas.Add(pack.Key, data);
        }
    }
}
