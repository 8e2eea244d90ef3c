/*
 * Holds the static table of chip ids the field may spawn, each with a weight, and picks random ids
 * from it. Normal chips share one roll in proportion to their weights. Extra chips are tried
 * first, with their probability read as a percent. Every add or remove recomputes cumulative
 * borders in Update, and GetRandomChipId and GetRandomSimpleChipId compare a Random.value roll
 * against those borders.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Match3Engine
{
    public static class ChipSet
    {
        private class Probability
        {
            public int num;
            public int probability;
            public int IdSign;
            /// <summary>
            /// The cumulative upper bound in 0..1 that a roll must not exceed to pick this entry;
            /// Update sets it.
            /// </summary>
            public float border;
        }

        private static List<Probability> chipsProbability = new List<Probability>();
        private static List<Probability> extraChipsProbability = new List<Probability>();
        /// <summary>
        /// True while at least one extra chip is registered; it gates the extra roll and the extra
        /// lookup in HasChip.
        /// </summary>
        private static bool hasExtraChips;

        public static void AddChip(int num, int probability, int idSign)
        {
            Probability find = chipsProbability.Find(x => x.num == num);
            if (find == null)
            {
                chipsProbability.Add(new Probability() { num = num, probability = probability, IdSign = idSign });
            }
            else
            {
                // For an id already listed, only the weight is replaced; the IdSign stays as first
                // added.
                find.probability = probability;
            }
            Update();
        }

        public static void AddExtraChip(int num, int probability, int idSign = 0)
        {
            Probability find = extraChipsProbability.Find(x => x.num == num);
            if (find == null)
            {
                extraChipsProbability.Add(new Probability() { num = num, probability = probability, IdSign = idSign });
            }
            else
            {
                find.probability = probability;
            }
            hasExtraChips = true;
            Update();
        }

        public static void RemoveChip(int num)
        {
            Probability find = chipsProbability.Find(x => x.num == num);
            if (find != null)
            {
                // The normal list is searched first, so an id present in both lists loses only its
                // normal entry.
                chipsProbability.Remove(find);
            }
            else
            {
                find = extraChipsProbability.Find(x => x.num == num);
                if (find != null)
                {
                    extraChipsProbability.Remove(find);
                    hasExtraChips = extraChipsProbability.Count > 0;
                }
            }
            Update();
        }

        public static bool HasChip(int num)
        {
            return chipsProbability.Exists(x => x.num == num) || (hasExtraChips && extraChipsProbability.Exists(x => x.num == num));
        }

        public static void Clear()
        {
            chipsProbability.Clear();
            extraChipsProbability.Clear();
            hasExtraChips = false;
        }

        public static int GetIdSign(int idChip)
        {
            for (int i = 0; i < chipsProbability.Count; i++)
            {
                if (chipsProbability[i].num == idChip)
                {
                    // Example: chip 12 registered with IdSign 10 gives 2; an id listed only among
                    // the extra chips gives -1.
                    return idChip - chipsProbability[i].IdSign;
                }
            }
            return -1;
        }

        public static int GetRandomChipId()
        {
            float rnd = Random.value;
            if (hasExtraChips)
            {
                for (int i = 0; i < extraChipsProbability.Count; i++)
                {
                    // Example: extras at 5 and 10 get borders 0.05 and 0.15, so a roll of 0.1
                    // picks the second; on a miss, a fresh roll is made for the normal chips.
                    if (extraChipsProbability[i].border >= rnd)
                    {
                        return extraChipsProbability[i].num;
                    }
                }
                rnd = Random.value;
            }
            for (int i = 0; i < chipsProbability.Count; i++)
            {
                if (chipsProbability[i].border >= rnd)
                {
                    return chipsProbability[i].num;
                }
            }
            // Reached only when no border covers the roll, for example when the normal list is
            // empty.
            return 0;
        }

        public static int GetRandomSimpleChipId()
        {
            float rnd = Random.value;
            for (int i = 0; i < chipsProbability.Count; i++)
            {
                // The Nut keeps its band in the borders, so a roll inside that band goes to the
                // next chip listed, or to 0 if the Nut is last.
                if (chipsProbability[i].num == (int)Constants.ChipType.Nut) continue;

                if (chipsProbability[i].border >= rnd)
                {
                    return chipsProbability[i].num;
                }
            }
            return 0;
        }

        private static void Update()
        {
            float sum = 0;
            foreach (var item in chipsProbability)
            {
                // A zero or negative weight is replaced by 100 and stored that way.
                if (item.probability <= 0) item.probability = 100;
                sum += item.probability;
            }
            float cur = 0;
            foreach (var item in chipsProbability)
            {
                // Example: weights 100, 100 and 200 give borders 0.25, 0.5 and 1.0.
                cur += item.probability / sum;
                item.border = cur;
            }
            if (hasExtraChips)
            {
                cur = 0;
                if (extraChipsProbability.Count > 1)
                    extraChipsProbability.Sort((a, b) => a.probability - b.probability);
                foreach (var item in extraChipsProbability)
                {
                    cur += (float)item.probability / 100;
                    item.border = cur;
                }
            }
        }

    }
}
