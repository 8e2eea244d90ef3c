/*
 * Serializable record of a player's level l for one match3 type and key, with the key stored in
 * its id form in k.
 */
using UnityEngine;
using System;

/// <summary>
/// Data class for Match3 levels.
/// For quest Match3
/// Collects information about which match3 levels is obtained by the player
/// </summary>
[Serializable]
public class AdditionalMatch3Data {
    public Match3Engine.Match3Type t;
    public string k;
    public int l;

    /// <summary>
    /// If IdToKey returns k unchanged, the getter rewrites k through KeyToId, so later reads see
    /// the converted form.
    /// </summary>
    public string key {
        get {
            string keyName = ResourceManager.GetStringToNumberLibrary().IdToKey(this.k);
            if (keyName == k)
                k = ResourceManager.GetStringToNumberLibrary().KeyToId(k);
            return keyName;
        }
        set { k = ResourceManager.GetStringToNumberLibrary().KeyToId(value); }
    }
}
