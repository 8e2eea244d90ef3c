/*
 * Asset that keeps a BoosterItem per BoosterType, holding price tiers and the level conditions for
 * granting a booster automatically. The constructor seeds one item for every enum value. The
 * lookups search that list by type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


[Serializable, CreateAssetMenu(menuName = "BoosterSettings")]
public class BoostersSettings : ScriptableObject
{
    public List<BoosterItem> boosterItems;

    /// <summary>
    /// Each BoosterType value gets one item, in enum order, with empty price and discount lists.
    /// </summary>
    public BoostersSettings()
    {
        boosterItems = new List<BoosterItem>();
        Array array = Enum.GetValues(typeof(BoosterType));
        foreach (object o in array)
        {
            boosterItems.Add(new BoosterItem((BoosterType)o));
        }
    }

    public BoosterItem GetBoosterItem(BoosterType boosterType)
    {
        // Returns null when no item has this type.
        return boosterItems.Find(x => x.type == boosterType);
    }

    public int GetBoosterPrice(BoosterType type)
    {
        for (int i = 0; i < boosterItems.Count; i++)
        {
            if (boosterItems[i].type == type)
            {
                // Uses the first price tier, so an item with an empty price list throws here. A
                // type with no item falls through to 9999.
                return boosterItems[i].price[0];
            }
        }

        return 9999;
    }

    /// <summary>
    /// Returns the first autoReward item whose condition for this match3 type and key names exactly
    /// the current level. On false, type is set to Lightning only because an out parameter must be
    /// assigned.
    /// </summary>
    public bool IsNewBoosterUnlocked(int currentLevel, Match3Engine.Match3Type currentType, string currentkey, out BoosterType type)
    {
        for (int i = 0; i < boosterItems.Count; i++)
        {
            LevelCondition condition =
                boosterItems[i].minLevels.Find(x => x.match3Type == currentType && x.match3TypeKey == currentkey);

            if (boosterItems[i].autoReward && condition != null && condition.match3Level == currentLevel)
            {
                type = boosterItems[i].type;
                return true;
            }
        }

        type = BoosterType.Lightning;
        return false;
    }
}


[Serializable]
public class BoosterItem
{
    public Transform prefab;

    public BoosterType type;

    public bool autoReward;

    public List<int> discount;
    public List<int> price;
    public List<LevelCondition> minLevels = new List<LevelCondition>();

    public BoosterItem(BoosterType boosterType)
    {
        discount = new List<int>();
        price = new List<int>();
        type = boosterType;
    }

    /// <summary>
    /// An index past the last tier is clamped to the last price; for example, prices [10, 20] and
    /// index 5 give 20. An empty list throws.
    /// </summary>
    public int Price(int index)
    {
        if (index >= price.Count)
        {
            return price[price.Count - 1];
        }

        return price[index];
    }

    #region EditorAccess

    /// <summary>
    /// Length counts discount entries. The editor methods below add and remove price and discount
    /// in pairs, so the two lists stay the same size.
    /// </summary>
    public int Length
    {
        get { return discount.Count; }
    }

    public void IncreaseCapacity()
    {
        discount.Add(0);
        price.Add(0);
    }

    public void RemoveAt(int index)
    {
        price.RemoveAt(index);
        discount.RemoveAt(index);
    }

    public void RemoveLast()
    {
        // Length still reads discount's count at this point, so both lists lose the same last
        // index.
        price.RemoveAt(this.Length - 1);
        discount.RemoveAt(this.Length - 1);
    }

    #endregion
}
