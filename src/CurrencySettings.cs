/*
 * Asset listing the available currencies, each with its soft currency type, sprite and starting
 * value, edited as a list in the inspector.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Currency/Create Settings")]
public class CurrencySettings : ScriptableObject
{
    [System.Serializable]
    public struct CurrencySettingsItem
    {
        public SoftCurrencyType type;
        public Sprite sprite;
        public int startValue;
    }
        
    public List<CurrencySettingsItem> availableCurrency = new List<CurrencySettingsItem>();
}
