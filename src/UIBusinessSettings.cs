/*
 * Asset holding the business slot entries shown in the UI. GetAvailableAreas builds one area entry
 * per distinct areaId among slots marked available now, in first-seen order, each carrying the
 * given click callback. GetAvailableSlotDataByAreaId returns the available slots of one area.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

[CreateAssetMenu(menuName = "Business/UIBusinessSettings")]
public class UIBusinessSettings : ScriptableObject
{
    public List<UIBusinessSlotData> businessSlotData;

    /// <summary>
    /// Creates area links
    /// </summary>
    /// <returns>Display areas for user.</returns>
    public List<UIBusinessAreaData> GetAvailableAreas(Action<string> action)
    {
        var result = new List<UIBusinessAreaData>();

        foreach (var data in businessSlotData)
        {
            // The search on the growing result keeps areas unique: slots in areas a, b, a give two
            // entries, and an area whose slots are all unavailable gives none.
            if (result.Find(a => a.areaId == data.areaId) == null && data.isAvailableNow)
            {
                result.Add(new UIBusinessAreaData
                {
                    areaId = data.areaId,
                    onClik = action
                });
            }
        }


        return result;
    }

    public List<UIBusinessSlotData> GetAvailableSlotDataByAreaId(string areaId)
    {
        return businessSlotData.FindAll(d => d.isAvailableNow && d.areaId == areaId);
    }
}

[Serializable]
public class UIBusinessSlotData : IUIBusinessData
{
    public int id;
    public string areaId;
    public bool isAvailableNow;

    public PlayType adsType;

    public string titleKey;
    public string descriptionKey;
    public string buttonDescriptionKey;
}

[Serializable]
public class UIBusinessAreaData : IUIBusinessData
{
    public string areaId;
    public Action<string> onClik;
}
