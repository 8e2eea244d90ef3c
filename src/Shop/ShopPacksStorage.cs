/*
 * The asset holding all shop packs plus shop-wide settings: the on switch, the FUE name, and the
 * quest key that makes the shop available. Lookups by key or type return the first match or null,
 * and the plural lookup returns every pack of that type. Index lookup throws when out of range.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Shop
{
    [CreateAssetMenu(menuName = "Shop/Shop packs storage")]
    public class ShopPacksStorage : ScriptableObject
    {
        public bool isOn;

        public string shopFUEName = "open_shop";
        public string questIDToUnlockShop = string.Empty;

        [SerializeField]
        private List<ShopPack> packs = new List<ShopPack>();

        public int Length
        {
            get
            {
                return packs.Count;
            }
        }

        public ShopPack GetShopPack(string key)
        {
            return packs.Find(x => x.key == key);
        }

        public ShopPack GetShopPack(int index)
        {
            return packs[index];
        }


        public ShopPack GetShopPack(ShopPackType type)
        {
            return packs.Find(x => x.type == type);
        }

        public List<ShopPack> GetShopPacks(ShopPackType type)
        {
            return packs.FindAll(x => x.type == type);
        }

        /// <summary>
        /// Returns the stored list itself, so a caller's changes alter this asset's list.
        /// </summary>
        public List<ShopPack> GetAllShopPacks()
        {
            return packs;
        }
    }
}
