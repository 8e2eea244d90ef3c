/*
 * Builds localization keys from the pack type's enum name. A type named X reads "X.Name",
 * "X.UnavailableName" and "X.Description" from the Shop table on every access.
 */
using UnityEngine;

public class ShopType
{
    public Shop.ShopPackType shopType;

    public string LocalizedShopTypeName
    {
        get
        {
            return Language.Get(shopType + ".Name", "Shop");
        }
    }

    public string UnavailableShopTypeName
    {
        get
        {
            return Language.Get(shopType + ".UnavailableName", "Shop");
        }
    }

    public string LocalizedShopTypeDescription
    {
        get
        {
            return Language.Get(shopType + ".Description", "Shop");
        }
    }
}
