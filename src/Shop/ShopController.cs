/*
 * A singleton that builds the runtime shop catalog in Init. It loads the pack storage asset from
 * the bundle loader, then copies each pack's item list. Each item's status is restored from saved
 * shop data, falling back to its serializedStatus, and the items are recorded both in a flat list
 * and in a dictionary keyed by pack type. Status changes by key, condition-based unlocking, shop
 * availability and the shop FUE all work on that flat list. InitStorage must run before
 * InitShopItems, which reads shopPacksStorage.
 */
using System.Collections.Generic;
using Assets.Scripts.Cutscene;
using UnityEngine;
using Assets.Scripts.Core;

/*
 * SHOP CONTROLLER
 */
namespace Shop
{
    public class ShopController : MonoSingleton<ShopController>
    {
        public ShopPacksStorage shopPacksStorage;

        /// <summary>
        /// Becomes true only through TryUnlockShop and gates the shop FUE.
        /// </summary>
        public bool isAvailable;
        /// <summary>
        /// Copied from the storage asset during Init.
        /// </summary>
        public bool isOn;
        public bool isShopFUEWatched;
        public List<ShopItem> shopItems = new List<ShopItem>();
        /// <summary>
        /// Keyed by pack type cast to int; two packs of the same type make Dictionary.Add throw on
        /// the duplicate key.
        /// </summary>
        public Dictionary<int, List<ShopItem>> shopItemsDictionary = new Dictionary<int, List<ShopItem>>();

        protected override void Init()
        {
            base.Init();

            InitStorage();
            InitShopItems();
        }

        /// <summary>
        /// Returns null, not an empty list, for a pack type that was never added.
        /// </summary>
        public List<ShopItem> GetShopItems(int shopType)
        {
            if (shopItemsDictionary.ContainsKey(shopType))
            {
                return shopItemsDictionary[shopType];
            }

            return null;
        }

        private void InitStorage()
        {
            shopPacksStorage = AssetBundlesLoader.Instance.GetShopSettings();
            isOn = shopPacksStorage.isOn;
        }

        private void InitShopItems()
        {
            List<ShopPack> shopPacks = shopPacksStorage.GetAllShopPacks();
            foreach(ShopPack pack in shopPacks)
            {
                // The dictionary holds its own list object, but the ShopItem assets inside are the
                // same instances the pack references.
                List<ShopItem> shopItemsInPack = new List<ShopItem>(pack.shopItems);

                for (int i = 0; i < shopItemsInPack.Count; i++)
                {
                    ShopItem item = shopItemsInPack[i];
                    ShopData.ShopItemData itemData = StorageController.Instance.data.shopData.shopItems.Find(x => x.key == item.key);
                    // Saved status takes precedence; e.g. an item serialized as locked but saved
                    // as bought loads as bought.
                    item.status = itemData == null ? item.serializedStatus : itemData.status;
                }

                shopItems.AddRange(shopItemsInPack);
                shopItemsDictionary.Add((int)pack.type, shopItemsInPack);
            }
        }

        /// <summary>
        /// Unknown keys are ignored; the test uses Unity's object-to-bool conversion, which is
        /// false for null.
        /// </summary>
        public void BuyShopItem(string key)
        {
            ShopItem item = shopItems.Find(x => x.key == key);
            if (item)
            {
                item.status = Status.bought;
            }
        }

        public void UnlockShopItem(string key)
        {
            ShopItem item = shopItems.Find(x => x.key == key);
            if (item)
            {
                item.status = Status.unlocked;
            }
        }

        public void SetShopItemStatus(string key, Status status)
        {
            ShopItem item = shopItems.Find(x => x.key == key);
            if (item)
            {
                item.status = status;
            }
        }

        /// <summary>
        /// Only locked items are checked. Any single condition whose state is true unlocks the
        /// item, and an item with no conditions stays locked.
        /// </summary>
        public void CheckShopItemsConditions()
        {
            for (int i = 0; i < shopItems.Count; i++)
            {
                ShopItem item = shopItems[i];
                if (item.status == Status.locked)
                {
                    for (int j = 0; j < item.conditions.Count; j++)
                    {
                        ActionConditionBase condition = item.conditions[j].GetCondition();
                        condition.Update();
                        bool onState = condition.GetState();
                        if (onState)
                        {
                            item.status = Status.unlocked;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Shows the FUE only while isShopFUEWatched is false and the shop is available; this
        /// method never sets that flag.
        /// </summary>
        public void TryShowShopFue()
        {
            if (!isShopFUEWatched && isAvailable)
            {
                UIGameFUEWindow window = UIMainController.Instance.GetWindow<UIGameFUEWindow>("GameFUE");
                window.OpenWindow();
                window.LoadFUE(shopPacksStorage.shopFUEName);
            }
        }

        /// <summary>
        /// Only the configured quest key makes the shop available; once it is available, further
        /// calls change nothing.
        /// </summary>
        public void TryUnlockShop(string questKey)
        {
            if (questKey == shopPacksStorage.questIDToUnlockShop && !isAvailable)
            {
                isAvailable = true;
            }
        }

        /// <summary>
        /// Repeats UnlockSkin's effect for every building item whose status is bought.
        /// </summary>
        public void RepairItems()
        {
            List<ShopItem> items = shopItems.FindAll(x => x is BuildingShopItem);
            foreach (var item in items)
            {
                BuildingShopItem buildingShopItem = item as BuildingShopItem;
                Building building = GameController.Instance.Locations.GetBuildingByName(buildingShopItem.buildingName);
                if (item.status == Status.bought && building.SkinOptions.ContainsKey(buildingShopItem.skinName))
                {
                    BuildingSkinOption option = building.SkinOptions[buildingShopItem.skinName];
                    option.status = Status.unlocked;
                    option.Purchased = true;
                }
            }
        }
    }
}
