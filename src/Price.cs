/*
 * A serializable cost made of a soft currency type and an amount; GetIcon finds that currency's
 * sprite in the currency settings.
 */
using UnityEngine;

[System.Serializable]
public class Price
{
    public SoftCurrencyType currencyType;
    public int value;

    public Sprite GetIcon()
    {
        return ResourceManager.GetCurrencySettings().availableCurrency.Find(x => x.type == currencyType).sprite;
    }
}
