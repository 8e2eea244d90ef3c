/*
 * Asset listing each task type with its name, id, localization key, icon, near-win value and sign
 * flag; every getter looks entries up by linear search.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Match3/Builder/TaskDataBase")]
public class TaskDataBase : ScriptableObject
{
    [Serializable]
    public class TaskData
    {
        public string name;
        public int id;
        public string localizationKey;
        public Sprite icon;
        public float nearWinValue;
        public bool isSign;
    }

    public float generalNearWinValue = 3;
    
    public List<TaskData> taskDatas = new List<TaskData>();

    /// <summary>
    /// Find returns the first entry with a matching id, or null if there is none, so an unknown id
    /// makes this and the other id lookups throw a NullReferenceException.
    /// </summary>
    public string GetNameByID(int id)
    {
        return taskDatas.Find(x => x.id == id).name;
    }

    /// <summary>
    /// Unlike the id lookups, an unknown name returns 0 instead of throwing.
    /// </summary>
    public int GetIDByName(string name)
    {
        var data = taskDatas.Find(x => x.name == name);
        if(data != null)
        {
            return data.id;
         }
        return 0;
    }

    public string GetLocalizationKeyByID(int id)
    {
        return taskDatas.Find(x => x.id == id).localizationKey;
    }

    public Sprite GetIconByID(int id)
    {
        return taskDatas.Find(x => x.id == id).icon;
    }

    public bool IsSigByID(int id)
    {
        return taskDatas.Find(x => x.id == id).isSign;
    }

    public float GetNearWinValueByID(int id)
    {
        return taskDatas.Find(x => x.id == id).nearWinValue;
    }
}
