/*
 * Shows one shop item in a page of three. It reads the item's status, activates the matching
 * status view with a clone of the item's icon, and picks a side or middle background from the
 * item's position. Unlocked items get one price button per price, and bought items get a button
 * that runs the item's bought action. SetBack updates the position later, and OnChoise reports the
 * item to its container.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Shop
    {
    public class UIShopItem : UIObject<ShopItem>
        {

        public UIShopItemContainer parentContainer;

        public UIPrice[] prices;

        private Status status;

        public UIShopStatus lockedStatus, unlockedStatus, boughtStatus;

        public Button boughtButton;

        public TMPro.TMP_Text boughtButtonText;

        public Sprite sideUnlocked, sideLocked;
        public Sprite middleUnlocked, middleLocked;

        /// <summary>
        /// Position within the page, set by SetBack. Until then it is 0, so the item is drawn as
        /// the left edge.
        /// </summary>
        private int num;
        /// <summary>
        /// Positions 0 and PAGE_SIZE-1 are page edges and use side sprites; the last position is
        /// also mirrored horizontally. With PAGE_SIZE 3: num 0 gives a side sprite, unmirrored; num
        /// 1 gives a middle sprite; num 2 gives a side sprite, mirrored.
        /// </summary>
        private int PAGE_SIZE = 3;

        protected override void OnOriginSet()
            {
            status = Origin.status;

            var icon = Origin.GetIconPrefab() as GameObject;
            switch (status)
                {
                // Bought items use the unlocked sprites, while unlocked and locked items both use
                // the locked sprites.
                case Status.bought:
                boughtStatus.SetStatus(status, icon.transform);
                boughtStatus.back.sprite = num != 0 && num != PAGE_SIZE - 1 ? middleUnlocked : sideUnlocked;
                boughtStatus.back.rectTransform.localScale = num != PAGE_SIZE - 1 ? Vector3.one : new Vector3(-1, 1, 1);
                SetBoughtButton();
                break;
                case Status.unlocked:
                unlockedStatus.SetStatus(status, icon.transform);
                unlockedStatus.back.sprite = num != 0 && num != PAGE_SIZE - 1 ? middleLocked : sideLocked;
                unlockedStatus.back.rectTransform.localScale = num != PAGE_SIZE - 1 ? Vector3.one : new Vector3(-1, 1, 1);
                SetPrices();
                break;
                case Status.locked:
                lockedStatus.SetStatus(status, icon.transform);
                lockedStatus.back.sprite = num != 0 && num != PAGE_SIZE - 1 ? middleLocked : sideLocked;
                lockedStatus.back.rectTransform.localScale = num != PAGE_SIZE - 1 ? Vector3.one : new Vector3(-1, 1, 1);
                break;
                }
            }

        private void SetBoughtButton()
            {
            boughtButtonText.text = Origin.LocalizedBoughtText;
            UnityEngine.Events.UnityAction onClickAction =
                () => Origin.BoughtAction();
            // Listeners are cleared first so that setting the origin again does not stack earlier
            // actions on the button.
            boughtButton.onClick.RemoveAllListeners();
            boughtButton.onClick.AddListener(onClickAction);
            }

        private void SetPrices()
            {
            // Slots beyond the item's price count are hidden, and prices beyond the slot count get
            // no button. For example, 3 slots with 2 prices show slots 0 and 1 and hide slot 2.
            for (int i = 0; i < prices.Length; i++)
                {
                int n = i;
                var priceUI = prices[n];
                if (i < Origin.prices.Count)
                    {
                    // price is declared inside the loop, so each button's listener buys its own
                    // price.
                    var price = Origin.prices[n];
                    priceUI.button.onClick.RemoveAllListeners();
                    priceUI.gameObject.SetActive(true);
                    priceUI.price = price;
                    priceUI.icon.sprite = price.GetIcon();
                    priceUI.priceText.text = price.value.ToString();
                    UnityEngine.Events.UnityAction onClickAction =
                        () =>
                            {
                                Origin.Buy(price);
                            };
                    priceUI.button.onClick.AddListener(onClickAction);
                    }
                else
                    {
                    priceUI.gameObject.SetActive(false);
                    }
                }
            }

        public void OnChoise()
            {
            parentContainer.OnChoise(Origin.key, this);
            }

        /// <summary>
        /// Recomputes only the background for the new position. It relies on the status from the
        /// last OnOriginSet and does not touch the icon or the buttons.
        /// </summary>
        public void SetBack(int number)
            {
            num = number;
            switch (status)
                {
                case Status.bought:
                boughtStatus.back.sprite = num != 0 && num != PAGE_SIZE - 1 ? middleUnlocked : sideUnlocked;
                boughtStatus.back.rectTransform.localScale = num != PAGE_SIZE - 1 ? Vector3.one : new Vector3(-1, 1, 1);
                break;
                case Status.unlocked:
                unlockedStatus.back.sprite = num != 0 && num != PAGE_SIZE - 1 ? middleLocked : sideLocked;
                unlockedStatus.back.rectTransform.localScale = num != PAGE_SIZE - 1 ? Vector3.one : new Vector3(-1, 1, 1);
                break;
                case Status.locked:
                lockedStatus.back.sprite = num != 0 && num != PAGE_SIZE - 1 ? middleLocked : sideLocked;
                lockedStatus.back.rectTransform.localScale = num != PAGE_SIZE - 1 ? Vector3.one : new Vector3(-1, 1, 1);
                break;
                }
            }
        }
}
