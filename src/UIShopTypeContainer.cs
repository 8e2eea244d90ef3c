/*
 * Lists shop categories as pooled UI entries, one per key of the ShopController item dictionary.
 * UpdateContainer clears the entries and the item panel and hides the description. It then
 * rebuilds the entries, points each one back at this container and selects the first. Selecting a
 * category fills the item panel with that pack type's items and shows its localized description.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using Shop;

public class UIShopTypeContainer : UIContainerWithPool<UIShopTypeObject, ShopType>
{
    public UIShopItemContainer itemContainer;
    public UIScrollRectShop shopItemsPanel;
    public GameObject description;
    public TMP_Text descriptionText;
    protected override string GetKey(ShopType origin)
    {
        // Entries are identified by the pack type's enum name.
        return origin.shopType.ToString();
    }

    public void OnChoiseShopType(ShopPackType type, UIShopTypeObject uiShopTypeObject)
    {
        shopItemsPanel.gameObject.SetActive(true);
        // The pack type is cast to its int value to look up the items for that category.
        shopItemsPanel.CreateContainers(MonoSingleton<ShopController>.Instance.GetShopItems((int)type));
        descriptionText.text = uiShopTypeObject.Origin.LocalizedShopTypeDescription;
        description.SetActive(true);
    }

    public void UpdateContainer()
    {
        Clear();
        shopItemsPanel.ClearContainers();
        description.SetActive(false);

        var leftPackTypes = MonoSingleton<ShopController>.Instance.shopItemsDictionary;
        foreach (var leftPack in leftPackTypes)
        {
            // A new ShopType is built for each dictionary key, with only its type set.
            ShopType shopType = new ShopType();
            shopType.shopType = (ShopPackType)leftPack.Key;
            
            if (!Contains(shopType))
            {
                Add(shopType);
            }
            UIShopTypeObject uiShopTypeObject = GetByOrigin(shopType);
            uiShopTypeObject.parentContainer = this;
        }

        UpdateContainerByDefault();        
    }

    public void UpdateContainerByDefault()
    {
        // With no entries the default pair has a null Value. The double negation turns the Unity
        // object into a bool that is false for null, so nothing is selected.
        KeyValuePair<string, UIShopTypeObject> uiObject = FirstOrDefault();
        UIShopTypeObject uiShopTypeObject = uiObject.Value;
        if (!!uiShopTypeObject)
        {
            OnChoiseShopType(uiObject.Value.Origin.shopType, uiObject.Value);
        }
    }
}
