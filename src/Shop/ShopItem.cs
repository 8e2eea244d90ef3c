/*
 * The base class for shop item assets. Buy checks that the chosen price is affordable, stores it,
 * and calls the subclass's cutscene and popup hooks, or opens the bank popup when funds are short.
 * The popup answer goes to OnChoise, which calls Complete on acceptance and Cancel otherwise.
 * Complete subtracts the stored price, applies the item's gift pack if one exists, marks the item
 * bought through ShopController and saves.
 */
using System.Collections.Generic;
using Assets.Scripts.Core;
using Assets.Scripts.Cutscene;
using UnityEngine;

namespace Shop
{
    public abstract class ShopItem : ScriptableObject
    {
        public string key;

        [Header("Additional rewards")]
        public string giftPackName;

        [Header("Status")]
        public Status serializedStatus;

        [Header("Cutscene")]
        public string cutsceneObjectName;

        /// <summary>
        /// Runtime status, excluded from serialization so the asset keeps serializedStatus as its
        /// default; ShopController sets it at load.
        /// </summary>
        [System.NonSerialized]
        public Status status;

        [Header("Icon")]
        public string iconPrefabPath;
        public string iconPrefabBundleName;

        /// <summary>
        /// The price from the last affordable Buy; Complete charges this one.
        /// </summary>
        protected Price m_Price;

        [Header("Prices")]
        public List<Price> prices = new List<Price>();

        [HideInInspector]
        public List<ConditionNode> conditions = new List<ConditionNode>();

        public virtual string LocalizedShopItemDescription
        {
            get
            {
                return string.Empty;
            }
        }

        public virtual string LocalizedBoughtText
        {
            get
            {
                return string.Empty;
            }
        }

        public virtual void ShowCutsene()
        {
        }

        public virtual void ShowPopup()
        {
        }

        public virtual void Buy(Price price)
        {
            // Only an affordability check; nothing is subtracted until Complete.
            if (GameController.Instance.HasCurrencyAmount(price.value, price.currencyType))
            {
                m_Price = price;
                ShowCutsene();
                ShowPopup();
            }
            else
            {
                UIMainController.Instance.GetWindow("BankPopup").OpenWindow();
            }
        }

        public virtual void OnChoise(PopupCallbackType type)
        {
            if (type == PopupCallbackType.Accepted)
            {
                Complete();
            }
            else
            {
                Cancel();
            }
        }

        public virtual void Complete()
        {
            // If the subtraction fails, no gift is applied, the status is unchanged and nothing is
            // saved.
            if (GameController.Instance.TrySubstractCurrency(m_Price.value, m_Price.currencyType))
            {
                Gifts.BasePack pack = GetPack();
                if(pack)
                {
                    pack.ApplyAllGifts();
                }
                ShopController.Instance.BuyShopItem(key);

                StorageController.Instance.SaveAll(false);
            }
        }

        public virtual void Cancel()
        {
        }

        public virtual void BoughtAction()
        {

        }

        public virtual Object GetIconPrefab()
        {
            return AssetBundlesLoader.Instance.GetBundleAsset<Object>(iconPrefabBundleName, iconPrefabPath, true);
        }

        /// <summary>
        /// Looks up giftPackName in the shared gifts asset; Complete skips gifts when this yields
        /// null.
        /// </summary>
        public virtual Gifts.BasePack GetPack()
        {
            Gifts.AllGiftsPacks packs = AssetBundlesLoader.Instance.GetAllGiftsPacksAsset();
            return packs.GetPack(giftPackName);
        }
    }

    /// <summary>
    /// Carries a group name; GroupConstants holds the names for animal and building items.
    /// </summary>
    public class ShopItemAttribute : System.Attribute
    {
        public string groupName;

        public ShopItemAttribute(string name)
        {
            groupName = name;
        }

        public class GroupConstants
        {
            public const string ANIMAL_SHOP_ITEM = "Animal";
            public const string BUILDING_SHOP_ITEM = "Building";
        }
    }
}
