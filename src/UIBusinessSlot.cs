/*
 * Shows one ad-reward slot: SetModel stores the ad type and fills localized texts from the Common
 * table, Update each frame shows either the countdown from AdvertisementManager or the get-money
 * button, and GetMoney asks for confirmation before showing the ad.
 */
using UnityEngine;
using TMPro;

public class UIBusinessSlot : MonoBehaviour, IUIBussinessElement
{
    public TextMeshProUGUI title;
    public TextMeshProUGUI description;
    public TextMeshProUGUI buttonDescription;
    public TextMeshProUGUI counter;
    public GameObject getMoneyButton;
    
    private PlayType _adsType;
    
    private void Update()
    {
        int timeLeft = AdvertisementManager.Instance.GetTimeLeftByType(_adsType);
        // Only a negative time left counts as available, so at zero the counter still shows 0:0:0;
        // 125 seconds reads 0:2:5.
        bool isTimeOut = timeLeft < 0;
        
        getMoneyButton.SetActive(isTimeOut);
        counter.gameObject.SetActive(!isTimeOut);
        
        if (isTimeOut)
        {
            return;
        }
        
        int h = (timeLeft) / 3600;
        int m = (int)(timeLeft % 3600f / 60f);
        int s = (int)(timeLeft % 3600f % 60f);

        counter.text = $"{h}:{m}:{s}";
    }

    public void SetModel(IUIBusinessData slotData)
    {
        // The cast throws InvalidCastException if the data is not a UIBusinessSlotData.
        UIBusinessSlotData slotModel = (UIBusinessSlotData) slotData;
        _adsType = slotModel.adsType;
        
        title.text = Language.Get(slotModel.titleKey, "Common");
        description.text = Language.Get(slotModel.descriptionKey, "Common");
        buttonDescription.text = Language.Get(slotModel.buttonDescriptionKey, "Common");
    }

    public void GetMoney()
    {
        UIAskAdsPopup askPopup = UIMainController.Instance.GetWindow<UIAskAdsPopup>("AskAdsPopup");
        askPopup.context.text = Language.Get("AskAdsPopup.Main", "Common");
        // The ad is shown from OnAccepted only when the popup reports Accepted.
        askPopup.OpenPopup(OnAccepted);
    }

    private void OnAccepted(PopupCallbackParameters param)
    {
        if (param.CallbackType == PopupCallbackType.Accepted)
        {
            if (param.CallbackType == PopupCallbackType.Accepted)
            {
                AdvertisementManager.Instance.Show(_adsType);
            }
        }
    }
}
