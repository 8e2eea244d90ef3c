using System;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using static GardenScenes;

// The garden's reward, mail, offer and bank prefabs as their prefab files hold them: the gifts' pictures
// (UI/Gifts/<class>, which the gift assets of Resources/Gifts name), the absence popup with its gifts to pick, the special
// offer popup, its reward pictures and sale notice (uibundle), and the bank with its product and pack templates.
public static class GardenRewards
{
    private const string OffersPath = "Assets/Prefabs/ResBundles/UI/SpecialOffers/";

    // The offers' reward pictures (Reward_{0} of the offer's asset) for the rewards the offers give.
    private static readonly string[] OfferRewards = { "coins" };

    public static void Register()
    {
        Resources.RegisterPrefab("UI/Gifts/UIDayRewardGift", () => Gift<UIDayRewardGift>());
        Resources.RegisterPrefab("UI/Gifts/UIChapterRewardGift", () =>
        {
            GameObject prefab = Gift<UIChapterRewardGift>();
            UIChapterRewardGift gift = prefab.GetComponent<UIChapterRewardGift>();
            gift.bundleName = "commonresources";
            gift.fullPath = "Assets/Prefabs/ResBundles/UI/AreasIcons/";
            gift.chapterSpriteName = "Garden.png";
            return prefab;
        });
        Resources.RegisterPrefab("UI/Windows/MissingForNDaysPopup", MissingForNDaysPopup);
        Resources.RegisterPrefab("UI/Windows/BankPopup", BankPopup);
        Resources.RegisterPrefab(OffersPath + "SpecialOfferPopup", SpecialOfferPopup);
        Resources.RegisterPrefab(OffersPath + "StarterPack", () =>
        {
            GameObject prefab = new GameObject("StarterPack");
            prefab.AddComponent<UISaleNotificationElement>();
            return prefab;
        });
        foreach (string reward in OfferRewards)
        {
            string name = "Reward_" + reward;
            Resources.RegisterPrefab(OffersPath + name, () =>
            {
                GameObject prefab = new GameObject(name);
                prefab.AddComponent<UISpecialOfferReward>();
                return prefab;
            });
        }
    }

    // The HUD's notification panel and its sale notices, which the container puts under its elements' root. Each notice
    // is made from its offer's prefab, so the container's template is a hidden blank.
    public static void SaleNotifications(UIGameWindow window)
    {
        window.notificationsPanel = Child(window.gameObject, "NotificationsPanel").AddComponent<UINotificationsPanel>();
        UISaleNotificationContainer sales = Child(window.notificationsPanel.gameObject, "SaleNotifications").AddComponent<UISaleNotificationContainer>();
        GameObject template = Child(sales.gameObject, "Template");
        template.SetActive(false);
        sales.elementTemplate = template.AddComponent<UISaleNotificationElement>();
        window.notificationsPanel.saleNotificationContainer = sales;
        GameObject root = new GameObject("Elements", typeof(RectTransform));
        root.transform.SetParent(window.notificationsPanel.transform, false);
        sales.elementsRoot = (RectTransform)root.transform;
    }

    private static GameObject Gift<T>() where T : UIBaseGift
    {
        GameObject prefab = new GameObject(typeof(T).Name);
        prefab.AddComponent<T>();
        return prefab;
    }

    // Three closed gifts under the layout; the player opens one of them.
    private static GameObject MissingForNDaysPopup()
    {
        GameObject prefab = GardenScenes.WindowPrefab("MissingForNDaysPopup", typeof(UIMissingForNDaysPopup));
        GameObject layout = prefab.GetComponent<UIMissingForNDaysPopup>().layout;
        for (int i = 0; i < 3; i++)
        {
            UIAnimatedGift gift = Child(layout, "Gift" + i).AddComponent<UIAnimatedGift>();
            gift.giftButton = gift.gameObject.AddComponent<Button>();
            Blanks.Fill(gift.gameObject);
        }
        return prefab;
    }

    // The bank: its products and packs are copies of their templates, which the prefab keeps hidden; a product's button
    // buys that product.
    private static GameObject BankPopup()
    {
        GameObject prefab = GardenScenes.WindowPrefab("BankPopup", typeof(UIBankPopup));
        UIBankPopup bank = prefab.GetComponent<UIBankPopup>();
        bank.productsContainer.elementTemplate.gameObject.SetActive(false);
        bank.packsContainer.elementTemplate.gameObject.SetActive(false);
        return prefab;
    }

    // The offer popup with a place for each reward an offer gives (up to three; its layout group lists the rewards
    // other than coins).
    private static GameObject SpecialOfferPopup()
    {
        GameObject prefab = GardenScenes.WindowPrefab("SpecialOfferPopup", typeof(UISpecialOfferPopup));
        foreach (UIElementPlacement placement in prefab.GetComponentsInChildren<UIElementPlacement>(true))
        {
            placement.positions = new RectTransform[3];
            for (int i = 0; i < placement.positions.Length; i++)
            {
                GameObject slot = new GameObject("Slot" + i, typeof(RectTransform));
                slot.transform.SetParent(placement.transform, false);
                placement.positions[i] = (RectTransform)slot.transform;
            }
        }
        return prefab;
    }
}
