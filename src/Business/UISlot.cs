/*
 * Shows one business item in a shop slot and forwards its buttons to BusinessStore or to the item.
 * UpdateSlotInfo lays out the slot for the item's state: the price, which of the buy, move,
 * rebuild and income buttons show, and the upgrade panel. Update then runs every frame for built
 * items, keeping a countdown or availability text current and toggling the income button as timed
 * items become ready. Update returns early when item is null, while UpdateSlotInfo reads
 * item.state directly and needs it set.
 */
using System;
using Business;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace Business {
    public class UISlot : MonoBehaviour
    {
        public TMP_Text price;
        public TMP_Text title;
        public TMP_Text description;

        public TextMeshProUGUI accessInforamtion;

        public Button buyBtn;
        public GameObject buyBtnObj;

        public Button moveBtn;
        public GameObject moveBtnObj;

        public Button incomeBtn;
        public GameObject incomeBtnObj;

        public Button reBuildBtn;
        public GameObject reBuildBtnObj;

        public GameObject coin;

        public Image icon;
        public Image typeIcon;

        public UIPrice upgradePrice;
        public GameObject playUpgradeButton;
        public GameObject buyUpgradeButton;
        public GameObject upgradeButton;
        public GameObject levelBlock;
        public UIProgressBar upgradeProgressBar;
        public TMP_Text upgradeProgressStatus;
        public TMP_Text levelText;

        /// <summary>
        /// Item shown by the slot; the handlers Buy, Move, MakeAction and ReBuild act on the item
        /// passed to them rather than on this field.
        /// </summary>
        public BusinessItem item;

        private void Update()
        {
            if (item == null)
            {
                return;
            }

            // Only built items get live text here; other states keep what UpdateSlotInfo set.
            if (item.state == BusinessItem.State.Built)
            {
                if (item is TimedBusinessItem)
                {
                    TimedBusinessItem t_item = (TimedBusinessItem)item;
                    // Seconds left are the duration for the current level minus the time elapsed
                    // since startTime; with time[level] 3600 and 1000 seconds elapsed, 2600 remain
                    // and the text reads 0:43:20, with unpadded fields.
                    int secLeft = t_item.time[t_item.level] - (DateTimeUtils.GetCurrentTime() - t_item.startTime);

                    if (secLeft > 0)
                    {
                        int h = (secLeft) / 3600;
                        int m = (int)(secLeft % 3600f / 60f);
                        int s = (int)(secLeft % 3600f % 60f);

                        accessInforamtion.text = $"{h}:{m}:{s}";

                        if (incomeBtnObj.activeInHierarchy)
                        {
                            incomeBtnObj.SetActive(false);
                        }
                    }
                    else
                    {
                        // Once the countdown is over, the income button shows only if the item
                        // reports it is ready; the text is cleared only on the frame the button
                        // turns on.
                        if (item.Ready())
                        {
                            if (!incomeBtnObj.activeInHierarchy)
                            {
                                incomeBtnObj.SetActive(true);
                                accessInforamtion.text = string.Empty;
                            }
                        }
                        else
                        {
                            incomeBtnObj.SetActive(false);
                        }
                    }
                }
                else if (item is DailyBusinessItem)
                {
                    DailyBusinessItem d_item = (DailyBusinessItem)item;

                    // Daily items get no countdown, only a notice while Ready returns false.
                    if (!d_item.Ready())
                    {
                        accessInforamtion.text = $"Today is no longer available";
                    }
                    else
                    {
                        accessInforamtion.text = string.Empty;
                    }
                }
            }
        }

        public void Buy(BusinessItem item)
        {
            BusinessStore.Instance.Buy(item);
        }

        /// <summary>
        /// The move goes ahead only after the confirmation popup reports Accepted; any other result
        /// does nothing.
        /// </summary>
        public void Move(BusinessItem item)
        {
            UIAskForMoveBusinessPopup m_Window = UIMainController.Instance.GetWindow<UIAskForMoveBusinessPopup>("AskForMoveBusinessPopup");
            m_Window.OpenPopup(callback =>
            {
                if (callback.CallbackType == PopupCallbackType.Accepted)
                {
                    BusinessStore.Instance.Move(item);
                }
            });
        }

        public void MakeAction(BusinessItem item)
        {
            BusinessStore.Instance.MakeAction(item);
        }

        public void ReBuild(BusinessItem item)
        {
            BusinessStore.Instance.ReBuild(item);
        }

        public void IncreaseProgressByPlay()
        {
            item.IncreaseProgressByPlay();
        }

        /// <summary>
        /// Passes the price currently shown by the upgrade price widget, as set by UpdateSlotInfo.
        /// </summary>
        public void IncreaseProgressByBuy()
        {
            item.IncreaseProgressByBuy(upgradePrice.price);
        }

        public void Upgrade()
        {
            item.Upgrade();
        }

        public void UpdateSlotInfo()
        {
            switch (item.state)
            {
                // Locked items show the word Locked in the price field and hide every action
                // button and the upgrade panel.
                case BusinessItem.State.Locked:
                {
                    price.text = "Locked";
                    accessInforamtion.text = string.Empty;
                    moveBtnObj.SetActive(false);
                    buyBtnObj.SetActive(false);
                    reBuildBtnObj.SetActive(false);
                    incomeBtnObj.SetActive(false);
                    coin.SetActive(false);
                    SetUpgradePanel(false);
                    break;
                }
                case BusinessItem.State.Available:
                {
                    price.text = item.price.ToString();
                    accessInforamtion.text = string.Empty;
                    moveBtnObj.SetActive(false);
                    buyBtnObj.SetActive(true);
                    reBuildBtnObj.SetActive(false);
                    incomeBtnObj.SetActive(false);
                    coin.SetActive(true);
                    SetUpgradePanel(false);
                    break;
                }
                // Free items show no price and offer only the rebuild button.
                case BusinessItem.State.AvailableFree:
                {
                    price.text = string.Empty;
                    accessInforamtion.text = string.Empty;
                    moveBtnObj.SetActive(false);
                    buyBtnObj.SetActive(false);
                    reBuildBtnObj.SetActive(true);
                    incomeBtnObj.SetActive(false);
                    coin.SetActive(false);
                    SetUpgradePanel(false);
                    break;
                }
                case BusinessItem.State.Built:
                {
                    price.text = string.Empty;
                    accessInforamtion.text = string.Empty;
                    moveBtnObj.SetActive(true);
                    buyBtnObj.SetActive(false);
                    reBuildBtnObj.SetActive(false);
                    incomeBtnObj.SetActive(true);
                    coin.SetActive(false);

                    // The upgrade panel is used only for items with more than one level; level is
                    // zero-based, so level 0 displays as 1.
                    if (item.maxLvl > 1)
                    {
                        UpgradableItemWithConditions upgradeItem = item.GetCurrentUpgradeItem();

                        // Without a ready upgrade the panel hides, but the level badge is turned
                        // back on, since SetUpgradePanel also hides it.
                        if (upgradeItem == null || !upgradeItem.IsReady())
                        {
                            SetUpgradePanel(false);

                            levelBlock.SetActive(true);
                            levelText.text = (item.level + 1).ToString();
                        }
                        else
                        {
                            int currentVal = upgradeItem.upgrade.currentProgress;
                            // The play button shows until current progress reaches the required
                            // progress, and the upgrade button replaces it from then on, so
                            // exactly one of the two is visible.
                            bool returnPlay = currentVal < upgradeItem.upgrade.progress;

                            playUpgradeButton.SetActive(returnPlay);

                            // The buy price is picked by current progress: with progress 3 and
                            // current progress 1, prices[1] is shown; a progress index past the
                            // price list, or a price value of -1, hides the buy button.
                            if (currentVal < upgradeItem.prices.Count)
                            {
                                Price curPrice = upgradeItem.prices[currentVal];

                                if (curPrice.value == -1 && curPrice != null)
                                {
                                    buyUpgradeButton.SetActive(false);
                                }
                                else
                                {
                                    buyUpgradeButton.SetActive(true);
                                    upgradePrice.Refresh(curPrice);
                                }
                            }
                            else
                            {
                                buyUpgradeButton.SetActive(false);
                            }

                            upgradeButton.SetActive(!returnPlay);

                            upgradeProgressBar.gameObject.SetActive(true);
                            // The bar gets the total and the current progress, and the status text
                            // reads like 1 / 3.
                            upgradeProgressBar.SetData(upgradeItem.upgrade.progress, upgradeItem.upgrade.currentProgress, upgradeItem.upgrade.currentProgress, false);
                            upgradeProgressStatus.text = upgradeItem.upgrade.currentProgress + " / " + upgradeItem.upgrade.progress;

                            levelBlock.SetActive(true);
                            levelText.text = (item.level + 1).ToString();
                        }
                    }
                    else
                    {
                        SetUpgradePanel(false);
                    }

                    break;
                }
                default:
                {
                    Debug.Log("Wrong Item State");
                    break;
                }
            }
        }

        /// <summary>
        /// Turns all upgrade controls, the level badge included, on or off together.
        /// </summary>
        private void SetUpgradePanel(bool state)
        {
            playUpgradeButton.SetActive(state);
            buyUpgradeButton.SetActive(state);
            upgradeButton.SetActive(state);
            upgradeProgressBar.gameObject.SetActive(state);
            levelBlock.SetActive(state);
        }
    }
}
