/*
 * Builds shop pages at runtime: CreateContainers splits a list of shop items into pages of
 * pageSize, cloning one item container and one page dot per page, and ClearContainers destroys
 * them again. The cloned containers become children of this object, so the base Init counts them
 * as pages. The canvas is hidden while pages are cleared and shown once new ones are built.
 */
using Shop;
using System.Collections.Generic;
using UnityEngine;

public class UIScrollRectShop : UIScrollRect
{
    public int pageSize = 3;

    public UIShopItemContainer templateContainer;

    public UIScrollRectPageDot templateDot;

    public Transform dotHolder;

    public List<UIShopItemContainer> containers = new List<UIShopItemContainer>();

    public Canvas canvas;

    public override void Init()
    {
        base.Init();
        // Unlike the base, dots are shown for every page even when there is only one.
        for (int i = 0; i < size; i++)
        {
            dots[i].SetActive(true);
        }
    }

    public void CreateContainers(List<ShopItem> items)
    {
        ClearContainers();
        SetCurrent(0);

        // Adding 0.4 before rounding rounds fractional page counts up for the default size of 3: 7
        // items give 2.73, so 3 pages; 6 items give 2.4, so 2.
        size = Mathf.RoundToInt((float)items.Count / pageSize + 0.4f);
        for (int i = 0; i < size; i++)
        {
            List<ShopItem> pageList = new List<ShopItem>();
            for (int j = i * pageSize; j < (i + 1) * pageSize; j++)
            {
                if (j < items.Count)
                {
                    pageList.Add(items[j]);
                }
            }

            var container = this.InstantiateClone(templateContainer, transform, Sibling.SetAsLastSibling);
            container.Init();
            container.pageSize = pageSize;
            container.UpdateContainer(pageList);
            pages.Add(container.rectTransform);

            // A per-iteration copy makes each dot's listener jump to its own page; capturing i
            // would give every listener the final loop value.
            var ii = i;
            var newDot = this.InstantiateClone(templateDot, dotHolder, Sibling.SetAsLastSibling);
            newDot.button.onClick.AddListener(() => { SetCurrent(ii); });
            dots.Add(newDot);

            containers.Add(container);
        }

        canvas.enabled = true;
    }

    public void ClearContainers()
    {
        for (int i = 0; i < containers.Count; i++)
        {
            containers[i].UpdateContainer();
            pages.Remove(containers[i].rectTransform);

            Destroy(containers[i].gameObject);
        }

        for (int i = 0; i < dots.Count; i++)
        {
            UIScrollRectPageDot dot = dots[i];
            Destroy(dot.gameObject);
        }

        dots.Clear();

        containers.Clear();

        // The canvas stays disabled until CreateContainers enables it again.
        canvas.enabled = false;
    }
}
