using Assets.Scripts.Analytics.Core;
using Assets.Scripts.PushNotification;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

// The scene objects and window parts around the online services, as the scenes and prefabs hold them: the game's log,
// analytics and push controllers in GameStart, the Facebook sign-in popup and its reminder button, the rewarded-video
// entry points (the garden's ads item and business ads panel, the retry window's video button).
public static class OnlineServices
{
    public static void Register()
    {
        // The business ads panel's prefabs: an area (its button shows the area's slots) and a slot.
        Resources.RegisterPrefab("UI/Business/BusinessArea", () =>
        {
            GameObject area = new GameObject("BusinessArea", typeof(RectTransform));
            UIBusinessArea script = area.AddComponent<UIBusinessArea>();
            script.areaButton = area.AddComponent<Button>();
            return area;
        });
        Resources.RegisterPrefab("UI/Business/BusinessSlot", () => new GameObject("BusinessSlot", typeof(RectTransform), typeof(UIBusinessSlot)));
    }

    // GameStart: the game's log and the controllers the start finds there (kept with the scene loader across scenes), and
    // Entry, whose Start signs in to Google Play again.
    public static void BuildGameStart(SceneLoader sceneLoader)
    {
        Under(sceneLoader.gameObject, "LogManager").AddComponent<LogSystem.LogManager>();
        Under(sceneLoader.gameObject, "PushNotificationController").AddComponent<PushNotificationController>();
        new GameObject("AnalyticsController").AddComponent<AnalyticsController>();
        new GameObject("Entry").AddComponent<Entry>();
    }

    // CityMajor: an ads item (shown while a video is ready) and the business ads panel with its settings.
    public static void BuildCityMajor()
    {
        AdsItem item = new GameObject("AdsItem").AddComponent<AdsItem>();
        item.playType = PlayType.OnScene;
        item.pivot = Under(item.gameObject, "Pivot");

        UIBusinessManager business = new GameObject("UIBusinessManager", typeof(RectTransform)).AddComponent<UIBusinessManager>();
        business.settings = Resources.Load<UIBusinessSettings>("UIBusinessSettings");
        business.areaPrefab = Resources.Load<GameObject>("UI/Business/BusinessArea");
        business.slotPrefab = Resources.Load<GameObject>("UI/Business/BusinessSlot");
        business.areaParent = Under(business.gameObject, "Areas").transform;
        business.slotsParent = Under(business.gameObject, "Slots").transform;
        business.onBusinessEnableClose = new GameObject[0];
        business.onBusinessEnableOpen = new GameObject[0];
    }

    // The parts of the garden's windows: the sign-in popup's buttons and the HUD's sign-in reminder.
    public static void BuildWindow(string nameId, GameObject window)
    {
        if (nameId == "FacebookSignIn")
        {
            UIFacebookloginPopUp popup = window.GetComponent<UIFacebookloginPopUp>();
            Under(window, "LoginButton").AddComponent<Button>().onClick.AddListener(popup.FbLoginButtonAction);
            Under(window, "CloseButton").AddComponent<Button>().onClick.AddListener(popup.ClickCloseButton);
        }
        // The friends lists and the lives inbox: items go under the list itself, which clears its children; the item
        // templates (and the friends' pool) lie hidden beside it.
        if (nameId == "AskLivesPopup" || nameId == "SendLivesPopup" || nameId == "InviteFriendsPopup")
        {
            UIFriendsContainer friends = Under(window, "Friends").AddComponent<UIFriendsContainer>();
            friends.elementsRoot = (RectTransform)friends.transform;
            friends.elementTemplate = Hidden(window, "Friend").AddComponent<UIFriend>();
            friends.poolContainer = Hidden(window, "Pool");
            UIAskLivesPopup ask = window.GetComponent<UIAskLivesPopup>();
            UISendLivesPopup send = window.GetComponent<UISendLivesPopup>();
            UIInviteFriendsPopUp invite = window.GetComponent<UIInviteFriendsPopUp>();
            if (ask != null)
            {
                ask.FriendsContainer = friends;
            }
            if (send != null)
            {
                send.FriendsContainer = friends;
            }
            if (invite != null)
            {
                invite.FriendsContainer = friends;
            }
        }
        if (nameId == "LivesInboxPopup")
        {
            UILivesInboxContainer requests = Under(window, "Requests").AddComponent<UILivesInboxContainer>();
            requests.elementsRoot = (RectTransform)requests.transform;
            requests.requestItem = Hidden(window, "RequestItem").AddComponent<UIRequestItem>();
            requests.giftItem = Hidden(window, "GiftItem").AddComponent<UIGiftRequestItem>();
            window.GetComponent<UILivesInboxPopup>().RequestsContainer = requests;
        }
        if (nameId == "GameUI")
        {
            GameObject reminder = Under(window, "FbLoginButton");
            reminder.AddComponent<Image>();
            Button button = reminder.AddComponent<Button>();
            button.onClick.AddListener(reminder.AddComponent<FbLoginButton>().ClickButtonAction);
        }
    }

    // The retry window's rewarded video: replays the level when watched.
    public static void AdButton(UITryLevelAgainWindow window)
    {
        UIAdvertisementButton ad = Under(window.gameObject, "AdvertisementButton").AddComponent<UIAdvertisementButton>();
        ad.playType = PlayType.LevelFail;
        ad.button = Under(ad.gameObject, "Button").AddComponent<Button>();
        ad.button.onClick.AddListener(ad.OnShowButtonClick);
    }

    private static GameObject Hidden(GameObject parent, string name)
    {
        GameObject go = Under(parent, name);
        go.SetActive(false);
        return go;
    }

    private static GameObject Under(GameObject parent, string name)
    {
        return GardenScenes.Child(parent, name, true);
    }
}
