/*
 * Translates in both directions between keys and ids from the serialized pair list, building two
 * dictionaries on the first lookup. A value with no mapping comes back unchanged.
 */
using System.Collections.Generic;
using UnityEngine;


[CreateAssetMenu(menuName = "Settings/StringToNumberLibrary")]
public class StringToNumberLibrary : ScriptableObject
{
    Dictionary<string, string> keys;
    Dictionary<string, string> ids;

    [System.Serializable]
    public struct KeyIdPair
    {
        public string key;
        public string id;

        public KeyIdPair(string key, string id)
        {
            this.key = key;
            this.id = id;
        }
    }

    public List<KeyIdPair> list;

    /// <summary>
    /// For a pair ("a", "1"), KeyToId("a") returns "1", while KeyToId("b") returns "b".
    /// </summary>
    public string KeyToId(string key)
    {
        if (keys == null)
        {
            InitMap();
        }

        if (keys.ContainsKey(key))
        {
            return keys[key];
        }

        return key;
}

    public string IdToKey(string id)
    {
        if (ids == null)
        {
            InitMap();
        }

        if (ids.ContainsKey(id))
        {
            return ids[id];
        }

        return id;
    }

    /// <summary>
    /// Both maps are filled together, so checking either one for null covers both. Dictionary.Add
    /// throws on a repeated key or a repeated id, and later edits to list are not picked up once
    /// the maps exist.
    /// </summary>
    void InitMap()
    {
        keys = new Dictionary<string, string>();
        ids = new Dictionary<string, string>();
        foreach (var KeyIdPair in list)
        {
            keys.Add(KeyIdPair.key, KeyIdPair.id);
            ids.Add(KeyIdPair.id, KeyIdPair.key);
        }
    }
}
