/*
 * Saves the shop's availability and tutorial-watched flags, plus the key and status of every shop
 * item that is not locked. Update rebuilds the item list from the shop controller on each save.
 * Apply restores only the two flags.
 */
using System;
using System.Collections.Generic;
using Shop;

[Serializable]
public class ShopData : BaseData
{
    [Serializable]
    public class ShopItemData
    {
        public string key;
        public Status status;
    }

    public bool isAvailable;
    public bool isShopFUEWatched;

    public List<ShopItemData> shopItems = new List<ShopItemData>();

    public override void Apply()
    {
        ShopController.Instance.isAvailable = isAvailable;
        ShopController.Instance.isShopFUEWatched = isShopFUEWatched;
    }

    public override void Update()
    {
        isAvailable = ShopController.Instance.isAvailable;
        isShopFUEWatched = ShopController.Instance.isShopFUEWatched;
        shopItems.Clear();
        foreach (var item in ShopController.Instance.shopItems)
        {
            if (item.status == Status.locked)
                continue;
            ShopItemData shopItem = new ShopItemData();
            shopItem.key = item.key;
            shopItem.status = item.status;
            shopItems.Add(shopItem);
        }
    }
}
