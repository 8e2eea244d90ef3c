/*
 * Keeps per-level progress records in memory as a map from level number to a list of entries, and
 * defines the JSON shape of those records. LoadCurrent replaces the whole map with whatever
 * ReadData returns, and SaveCurrent hands the map to WriteData. The nested types wrap one another:
 * LevelData holds LevelProgress entries, and each LevelProgress holds CollectProgress entries.
 * Each type serializes its children through the next type's static methods, so the JSON tree
 * mirrors that nesting.
 */
using System.Collections.Generic;
using SimpleJSON;
using System.Security.Cryptography;
using UnityEngine;
using UnityEngine.Purchasing;

public class LevelStat : MonoSingleton<LevelStat>
{
    public string filepath = "levelstat.txt";
    /// <summary>
    /// Each list gains one entry per AddDataForLevel call for its level, and a level has no key
    /// until its first entry is added.
    /// </summary>
    Dictionary<int, List<LevelProgress>> currData = new Dictionary<int, List<LevelProgress>>();

    public void LoadCurrent()
    {
        currData = ReadData(filepath);
    }

    public void SaveCurrent()
    {
        // An empty map is never passed to WriteData, so calling SaveCurrent with no records does
        // nothing.
        if (currData.Count > 0)
            WriteData(currData, filepath);
    }

    public void AddDataForLevel(int levelNum, LevelProgress progress)
    {
        if (!currData.ContainsKey(levelNum))
            currData.Add(levelNum, new List<LevelProgress>());
        // Appends rather than replaces, so recording the same level twice keeps both entries in
        // call order.
        currData[levelNum].Add(progress);
    }

    public void RemoveDataForLevel(int levelNum)
    {
        if (currData.ContainsKey(levelNum))
            currData.Remove(levelNum);
    }

    /// <summary>
    /// Returns the stored list itself, so callers that change it change the kept records. It
    /// returns null for a level that was never recorded or was removed.
    /// </summary>
    public List<LevelProgress> GetDataForLevel(int levelNum)
    {
        if (currData.ContainsKey(levelNum))
            return currData[levelNum];
        return null;
    }

    public static void WriteData(Dictionary<int, List<LevelProgress>> data, string filepath)
    {
        return;
    }

    public static Dictionary<int, List<LevelProgress>> ReadData(string filepath)
    {
        Dictionary<int, List<LevelProgress>> data = new Dictionary<int, List<LevelProgress>>();
        return data;
    }

    public class CollectProgress
    {
        public int id;
        public int need;
        public int collected;

        /// <summary>
        /// Writes the three integers under the keys id, need and collected, which
        /// DeserializeFromJson reads back.
        /// </summary>
        public static JSONNode SerializeToJson(CollectProgress ci)
        {
            JSONClass result = new JSONClass();
            result["id"].AsInt = ci.id;
            result["need"].AsInt = ci.need;
            result["collected"].AsInt = ci.collected;
            return result;
        }
        public static CollectProgress DeserializeFromJson(JSONNode json)
        {
            CollectProgress cp = new CollectProgress();
            cp.id = json["id"].AsInt;
            cp.need = json["need"].AsInt;
            cp.collected = json["collected"].AsInt;
            return cp;
        }
    }

    public class LevelProgress
    {
        public int moves;
        public int movesLimit;
        public CollectProgress[] collectData;

        public static JSONNode SerializeToJson(LevelProgress data)
        {
            JSONClass result = new JSONClass();
            JSONArray cdata = new JSONArray();
            // collectData must not be null here, because reading Length on a null array throws.
            // With two entries, collectData becomes a JSON array of two objects, each holding id,
            // need and collected.
            for (int i = 0; i < data.collectData.Length; i++)
                cdata[i] = CollectProgress.SerializeToJson(data.collectData[i]);
            result["moves"].AsInt = data.moves;
            result["movesLimit"].AsInt = data.movesLimit;
            result["collectData"] = cdata;
            return result;
        }

        public static LevelProgress DeserializeFromJson(JSONNode json)
        {
            // The array is sized from the element count of collectData and filled by index, so a
            // round trip keeps the entries in their original order.
            CollectProgress[] cp = new CollectProgress[json["collectData"].Count];
            for(int i = 0; i < cp.Length; i++)
                cp[i] = CollectProgress.DeserializeFromJson(json["collectData"][i]);
            LevelProgress lp = new LevelProgress();
            lp.moves = json["moves"].AsInt;
            lp.movesLimit = json["movesLimit"].AsInt;
            lp.collectData = cp;
            return lp;
        }
    }

    public class LevelData
    {
        public int level;
        public LevelProgress[] progress;

        public static JSONNode SerializeToJson(LevelData data)
        {
            JSONClass result = new JSONClass();
            JSONArray pdata = new JSONArray();
            // progress must not be null for the same reason as collectData. The result nests as
            // level, then the progress array, with a collectData array inside each entry.
            for(int i = 0; i < data.progress.Length; i++)
                pdata[i] = LevelProgress.SerializeToJson(data.progress[i]);
            result["level"].AsInt = data.level;
            result["progress"] = pdata;
            return result;
        }

        public static LevelData DeserializeFromJson(JSONNode json)
        {
            LevelProgress[] lp = new LevelProgress[json["progress"].Count];
            for (int i = 0; i < lp.Length; i++)
                lp[i] = LevelProgress.DeserializeFromJson(json["progress"][i]);
            LevelData ld = new LevelData();
            ld.level = json["level"].AsInt;
            ld.progress = lp;
            return ld;
        }
    }
}
