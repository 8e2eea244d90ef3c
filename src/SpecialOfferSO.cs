/*
 * Asset describing how an offer is presented: the popup prefab name, the notification prefab name,
 * and localization keys looked up in the "SpecialOffers" category. ShowPopup and AddToBank both
 * get the popup through GetSpecialOfferPopup. That method loads the prefab from "uibundle" and
 * either places one clone as a tab in the bank popup or registers the prefab as a child window of
 * the game UI. The resolved popup is cached per asset in the popup field.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "SpecialOfferSO", menuName = "Special Offers/Special Offer SO", order = 1)]
public class SpecialOfferSO : ScriptableObject
{
    public string popupName;
    public string titleTextKey;
    public string descriptionTextKey;
    public string buttonTextKey;
    public string soldOutButtonTextKey;
    public string percentTextKey;
    public string saleNotificationName;
    public string saleTextKey;
    public string rewardPrefabNameTemplate;

    /// <summary>
    /// Cached popup shared by both placement paths of GetSpecialOfferPopup.
    /// </summary>
    UIBaseSpecialOfferPopup popup;

    public void ShowPopup(SpecialOffer specialOffer)
    {
        UIBaseSpecialOfferPopup specialOfferPopup = GetSpecialOfferPopup(specialOffer);
        specialOfferPopup.OpenWindow(specialOffer, this);
    }

    /// <summary>
    /// Only initializes the popup with the offer and this asset, without opening it.
    /// </summary>
    public void AddToBank(SpecialOffer specialOffer)
    {
        UIBaseSpecialOfferPopup specialOfferPopup = GetSpecialOfferPopup(specialOffer);
        specialOfferPopup.Init(specialOffer, this);
    }

    /// <summary>
    /// Goes through the "GameUI" window's notification panel and uses none of this asset's fields.
    /// </summary>
    public void ShowNotificationItem(SpecialOffer specialOffer)
    {
        UIGameWindow gameWindow = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
        UINotificationsPanel notificationPanel = gameWindow.notificationsPanel;
        notificationPanel.saleNotificationContainer.ShowNotification(specialOffer);
    }

    public UISaleNotificationElement GetNotificationElementPrefab()
    {
        return
            MonoSingleton<AssetBundlesLoader>.Instance.GetBundleAssetByName<GameObject>(
                "uibundle", saleNotificationName, true).GetComponent<UISaleNotificationElement>();
    }

    public string GetLocalizedTitleText()
    {
        return Language.Get(titleTextKey, "SpecialOffers");
    }

    public string GetLocalizedDescriptionText()
    {
        return Language.Get(descriptionTextKey, "SpecialOffers");
    }

    public string GetLocalizedButtonText()
    {
        return Language.Get(buttonTextKey, "SpecialOffers");
    }

    public string GetLocalizedSoldOutButtonText()
    {
        return Language.Get(soldOutButtonTextKey, "SpecialOffers");
    }

    public string GetLocalizedPercentText()
    {
        return Language.Get(percentTextKey, "SpecialOffers");
    }

    public string GetLocalizedSaleText()
    {
        return Language.Get(saleTextKey, "SpecialOffers");
    }

    private UIBaseSpecialOfferPopup GetSpecialOfferPopup(SpecialOffer specialOffer)
    {
        UIBaseSpecialOfferPopup specialOfferPopup =
            MonoSingleton<AssetBundlesLoader>.Instance.GetBundleAssetByName<GameObject>(
                "uibundle", popupName, true).GetComponent<UIBaseSpecialOfferPopup>();

        // The prefab's nameId is the key under which the window is registered with
        // UIMainController.
        string windowName = specialOfferPopup.nameId;

        // This is an equality test, so only offers whose flags are exactly DefaultOrNoLives go to
        // the bank; combined flags take the window path.
        if (specialOffer.LocationFlags == SpecialOfferLocation.DefaultOrNoLives)
        {
            // The clone is created once per asset, given the prefab's nameId and added as a bank
            // tab; later calls return the same instance.
            if (!popup)
            {
                popup = GameObject.Instantiate(specialOfferPopup.gameObject).GetComponent<UIBaseSpecialOfferPopup>();
                popup.nameId = windowName;
                popup.gameObject.LoadAssets();
                UIBankPopup bankPopup = UIMainController.Instance.GetWindow<UIBankPopup>("BankPopup");
                bankPopup.scrollRect.AddTab(popup.transform);
            }
            return popup;
        }

        // The prefab is added as a child of the game UI only when no window with that name exists
        // yet; the registered window is then fetched and cached.
        if (!UIMainController.Instance.HasWindow(windowName))
        {
            UIGameWindow gameWindow = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
            gameWindow.AddChildPopup(specialOfferPopup.GetComponent<UIBaseWindow>());
            popup = UIMainController.Instance.GetWindow<UIBaseSpecialOfferPopup>(windowName);
            popup.gameObject.LoadAssets();
        }
        return popup;
    }
}
