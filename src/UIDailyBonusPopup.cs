/*
 * Daily bonus popup that SetModel configures. A chest reward shows an animated gift whose button
 * stops responding after one press. When the gift calls back, the popup closes and then the gift
 * is applied. Any other reward is granted at once and the gift is hidden.
 */
using Assets.Scripts.Analytics;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIDailyBonusPopup : UIPopupWindow
{
    public GameObject layout;

    [SerializeField] private UIAnimatedGift gift;
    [SerializeField] private TextMeshProUGUI testText;
    
    [Header("Test Functional")]
    [SerializeField] private int currentDay;


    public void CloseWindowAction()
    {
        var parameters = new PopupCallbackParameters();
         
        gift.gameObject.SetActive(false);
        // Clearing the callback stops a hidden gift from closing the popup or applying its gift
        // again.
        gift.callback = null;

        CloseWindow(parameters);
    }

    public void SetModel(BaseReward reward, int day)
    {
        currentDay = day;
        testText.text = reward.GetUIPrefabName() + " " + reward.GetAmount();

        if (reward is ChestReward)
        {
            gift.gameObject.SetActive(true);
            gift.Origin = ((ChestReward)reward).reward;
            
            // Old listeners are removed first so repeated SetModel calls do not stack click
            // handlers.
            gift.giftButton.onClick.RemoveAllListeners();
            gift.giftButton.onClick.AddListener(() =>
            {
                EnableGift(gift, false);
            });
            gift.gameObject.SetActive(true);
            gift.callback = OnGiftCallback;
            gift.CloseGift();

            EnableGift(gift, true);
        }
        else
        {
            EnableGift(gift, false);
            
            gift.gameObject.SetActive(false);
            
            reward.ReceiveReward();
        }
    }

    private void OnGiftCallback(UIAnimatedGift gift)
    {
        // Closing first clears the gift's callback, and the gift stored in Origin is applied
        // afterwards.
        CloseWindowAction();
        gift.Origin.ApplyGift();
    }

    private void EnableGift(UIAnimatedGift gift, bool state)
    {
        gift.giftButton.interactable = state;
    }
}
