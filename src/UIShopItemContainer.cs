/*
 * Shows one page of shop items, one pooled UIShopItem per distinct item key, and shows the chosen
 * item's localized description. Each UpdateContainer overload clears the page first; the list
 * overload then adds items in order, links each element back to this container and passes it its
 * slot within the page.
 */
using Shop;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class UIShopItemContainer : UIContainerWithPool<UIShopItem, ShopItem>
{
	public int pageSize;
	public TMP_Text descriptionText;
	public RectTransform rectTransform;

	protected override string GetKey(ShopItem origin)
	{
		return origin.key;
	}

	public void OnChoise(string key, UIShopItem uiShopItemObject)
	{
		descriptionText.text = uiShopItemObject.Origin.LocalizedShopItemDescription;
	}

	public void UpdateContainer()
	{
		Clear();
	}

	public void UpdateContainer(ShopPackType packType)
	{
		// Items come from the shop controller's dictionary at the integer value of the pack type.
		List<ShopItem> shopItems = MonoSingleton<ShopController>.Instance.shopItemsDictionary[(int)packType];
		UpdateContainer(shopItems);
	}

	public void UpdateContainer(List<ShopItem> items)
	{
		Clear();
		for (int i = 0; i < items.Count; i++)
		{
			// Items sharing a key reuse one element, and the later index sets its slot.
			if (!Contains(items[i]))
			{
				Add(items[i]);
			}

			UIShopItem itemObject = GetByOrigin(items[i]);
			itemObject.parentContainer = this;
			// i % pageSize gives the slot within a page: with pageSize 3, the fourth item (i = 3)
			// gets slot 0.
			itemObject.SetBack(i % pageSize);
		}
	}
}
