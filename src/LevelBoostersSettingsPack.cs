/*
 * Asset that groups per-level booster settings into lists by key. Lookups find a key's list, then
 * pick a level either by position (level 1 is index 0) or by the level field. An entry flagged
 * byDefault is swapped for the first entry of the first list. Each setting holds parallel
 * boosterStage and failsCount arrays, which the editor helpers grow and shrink together.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


[CreateAssetMenu(menuName = "Settings/LevelBoostersSettingsPack")]
public class LevelBoostersSettingsPack : ScriptableObject
{
    public List<LevelBoosterSettingsList> levelBoosterSettingsList;

    [SerializeField, HideInInspector] private string xmlChanginTime;

    public LevelBoostersSettingsPack()
    {
        levelBoosterSettingsList = new List<LevelBoosterSettingsList>();
    }

    public LevelBoosterSettings GetElement(string key, int level)
    {
        // If no list has the key, Find returns null and reading .value throws.
        List<LevelBoosterSettings> data =
            levelBoosterSettingsList.Find(x => x.key == key).value;

        // Valid levels run from 1 to Count; with 3 entries, levels 1 to 3 pass, while 0 and 4
        // throw.
        if (level < 1 || level > data.Count)
        {
            throw new UnityException("Level index not exist in LevelBoostersSettingsPack: " + level);
        }

        LevelBoosterSettings returnValue = data[level - 1];

        // A byDefault entry resolves to levelBoosterSettingsList[0].value[0], whatever key was
        // requested.
        if (returnValue.byDefault)
        {
            return levelBoosterSettingsList[0].value[0];
        }

        return returnValue;
    }

    /// <summary>
    /// Matches on the level field rather than position, and returns null when no entry has that
    /// level.
    /// </summary>
    public LevelBoosterSettings SelectElement(string key, int level)
    {
        return
            levelBoosterSettingsList.Find(x => x.key == key).value.Find(x => x.level == level);
    }

    /// <summary>
    /// Throws if the key has no list.
    /// </summary>
    public int GetLevelsCount(string key)
    {
        var value = levelBoosterSettingsList.Find(x => x.key == key);
        return value.value.Count;
    }

    public List<LevelBoosterSettings> GetLevels(string key)
    {
        return levelBoosterSettingsList.Find(x => x.key == key).value;
    }

    [Serializable]
    public class LevelBoosterSettings
    {

        public bool byDefault;

        public string key;

        public int level;

        public BoosterType boosterType;

        public bool randomBooster;
        public int boosterCount;
        public int[] boosterStage;
        public int[] failsCount;


        /// <summary>
        /// Fixed pool that GetBoosterType picks from when randomBooster is set.
        /// </summary>
        [NonSerialized] static BoosterType[] randomBoosterTypes = new BoosterType[]
        {
            BoosterType.Bomb1X3,
            BoosterType.Bomb2AndBomb3,
            BoosterType.Bomb4,
            BoosterType.Bomb5X2,
            BoosterType.DynamiteAndLightning,
            BoosterType.Lightning
        };

        public LevelBoosterSettings(string key, int level, int boosterCount, 
            bool randomBooster, BoosterType boosterType = BoosterType.TwoBombs)
        {
            this.key = key;
            this.level = level;
            this.boosterCount = boosterCount;
            this.randomBooster = randomBooster;
            this.boosterType = boosterType;
            // A new setting starts with one stage: boosterStage 0 and failsCount 4.
            boosterStage = new int[1];
            failsCount = new int[1];
            failsCount[0] = 4;
        }

        public int Length
        {
            get { return boosterStage.Length; }
        }

        public BoosterType GetBoosterType()
        {
            if (randomBooster)
            {
                // Range's upper bound is exclusive for ints, so any of the six pool entries can be
                // picked.
                int index = UnityEngine.Random.Range(0, randomBoosterTypes.Length);

                return randomBoosterTypes[index];
            }
            else
            {
                return boosterType;
            }
        }


        #region EditorAccess

        /// <summary>
        /// Copies both arrays into new ones one slot longer; the new slot is 0 in each.
        /// </summary>
        public void IncreaseCapacity()
        {
            int[] temp = new int[Length+1];
            int[] temp1 = new int[Length+1];

            boosterStage.CopyTo(temp, 0);
            failsCount.CopyTo(temp1,0);


            this.boosterStage = temp;
            this.failsCount = temp1;
        }

        /// <summary>
        /// An out-of-range index does nothing. Otherwise both arrays are rebuilt without that slot;
        /// for example, stages [5, 6, 7] with index 1 become [5, 7]. Both arrays are sized from
        /// boosterStage's Length, so they must stay the same size.
        /// </summary>
        public void RemoveAt(int index)
        {
            if (index < 0 || index >= this.Length)
            {
                return;
            }

            int[] temp = new int[this.Length-1];
            int[] temp1 = new int[this.Length-1];


            for (int i = 0; i < index; i++)
            {
                temp[i] = boosterStage[i];
                temp1[i] = failsCount[i];
            }

            for (int i = index; i < Length-1; i++)
            {
                temp[i] = boosterStage[i+1];
                temp1[i] = failsCount[i+1];
            }

            this.boosterStage = temp;
            this.failsCount = temp1;
        }

        public void RemoveLast()
        {
            // On empty arrays the index is -1, so nothing is removed.
            RemoveAt(Length-1);
        }

        #endregion
    }

    /// <summary>
    /// Pairs a key with its settings list; the lookups above search these pairs by key.
    /// </summary>
    [Serializable]
    public class LevelBoosterSettingsList
    {
        public string key;
        public List<LevelBoosterSettings> value;

        public LevelBoosterSettingsList(string key, List<LevelBoosterSettings> value)
        {
            this.key = key;
            this.value = value;
        }
    }
}
