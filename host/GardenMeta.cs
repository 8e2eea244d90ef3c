using System;
using Business;
using Shop;
using Training;
using UnityEngine;
using UnityEngine.UI;
using static GardenScenes;

// The garden's meta parts as their prefabs and scene objects hold them: the journal's photo, friend and business-store
// tabs, the animal area, shop and training windows (the garden's window opens them as its children, by name: their
// buttons call UIGameWindow.SwitchChildWindow and the window's UpdateContainer), the business buildings' prefabs and
// their build zones. Parts left unset get blanks from the stand-in (Blanks).
public static class GardenMeta
{
    public const string BusinessPrefabs = "Assets/Prefabs/ResBundles/Business/BusinessPrefabs/";
    public const string ShopIcons = "Assets/Prefabs/ResBundles/Shop/Icons/";

    public static void Register()
    {
        foreach (string business in new[] { "Kiosk", "Cinema", "Roulette" })
        {
            string name = business;
            Resources.RegisterPrefab(BusinessPrefabs + name, () => BusinessPrefab(name));
        }
        Resources.RegisterPrefab(ShopIcons + "ParkLamp", () => new GameObject("ParkLamp"));
    }

    // The window prefab's parts named by its nameId (before the stand-in fills the rest with blanks).
    public static void BuildWindow(GameObject go, string nameId)
    {
        switch (nameId)
        {
            case "Journal":
                BuildJournalTabs(go.GetComponent<UIQuestJournalWindow>());
                break;
            case "AnimalArea":
                BuildAnimalArea(go.GetComponent<UIAnimalAreaWindow>());
                break;
            case "Shop":
                BuildShop(go);
                break;
            case "Training":
                BuildTraining(go);
                break;
        }
    }

    // The garden's build zones (BuildingZones): one for a small business, two for big ones; a zone is picked by a tap
    // on its collider while a business is placed.
    public static void BuildZones(GameObject zones)
    {
        Zone(zones, "SmallZone", 1, BusinessItem.BuildType.Small, new Vector3(-6f, -4f, 0f));
        Zone(zones, "BigZone1", 2, BusinessItem.BuildType.Big, new Vector3(6f, -4f, 0f));
        Zone(zones, "BigZone2", 3, BusinessItem.BuildType.Big, new Vector3(6f, 4f, 0f));
    }

    private static void Zone(GameObject zones, string name, int id, BusinessItem.BuildType type, Vector3 position)
    {
        GameObject go = Child(zones, name);
        go.transform.position = position;
        go.AddComponent<SpriteRenderer>();
        go.AddComponent<BoxCollider>().size = new Vector3(3f, 3f, 1f);
        BuildZone zone = go.AddComponent<BuildZone>();
        zone.id = id;
        zone.type = type;
        zone.empty = true;
    }

    // A business building: a skin for each level, the cinema's banners among which its ads pick.
    private static GameObject BusinessPrefab(string name)
    {
        GameObject go = new GameObject(name);
        BusinessBuilding building = go.AddComponent<BusinessBuilding>();
        building.buildingObject = go.transform;
        building.incomeBtnOffset = new Vector3(0f, 2f, 0f);
        building.buildingSkins = new GameObject[2];
        for (int level = 0; level < building.buildingSkins.Length; level++)
        {
            building.buildingSkins[level] = Child(go, "Level" + (level + 1));
            building.buildingSkins[level].AddComponent<BusinessBuildingSkin>().sprites = new[] { building.buildingSkins[level].AddComponent<SpriteRenderer>() };
        }
        if (name == "Cinema")
        {
            RandomGameObject banners = Child(go, "Banners").AddComponent<RandomGameObject>();
            banners.objects = new[] { Child(banners.gameObject, "Banner") };
        }
        return go;
    }

    // The journal's tabs: story photos, friends, historical photos (their fragments placed on the picture) and the
    // business store, whose slots buy, move, rebuild and upgrade the garden's businesses.
    private static void BuildJournalTabs(UIQuestJournalWindow window)
    {
        GameObject go = window.gameObject;
        UIStoryPhotosContainer stories = Child(go, "StoryPhotos").AddComponent<UIStoryPhotosContainer>();
        UIStoryPhoto story = stories.elementTemplate = Template<UIStoryPhoto>(stories.gameObject, "StoryPhoto");
        story.photoImage = Child(story.gameObject, "StoryImage").AddComponent<Image>();
        story.textElement = Child(story.gameObject, "StoryText").AddComponent<TMPro.TextMeshProUGUI>();
        UIJournalFriendsContainer friends = Child(go, "Friends").AddComponent<UIJournalFriendsContainer>();
        UIJournalFriend friend = friends.elementTemplate = Template<UIJournalFriend>(friends.gameObject, "Friend");
        friend.textElement = Child(friend.gameObject, "FriendName").AddComponent<TMPro.TextMeshProUGUI>();
        UIHistoricalPhotosContainer photos = Child(go, "HistoricalPhotos").AddComponent<UIHistoricalPhotosContainer>();
        UIHistoricalPhoto photo = photos.elementTemplate = Template<UIHistoricalPhoto>(photos.gameObject, "HistoricalPhoto");
        photo.fragmentsContainer = Child(photo.gameObject, "Fragments").AddComponent<UIPhotoFragmentsContainer>();
        UIPhotoFragment fragment = photo.fragmentsContainer.elementTemplate = Template<UIPhotoFragment>(photo.fragmentsContainer.gameObject, "Fragment", true);
        fragment.fragmentImage = fragment.gameObject.AddComponent<Image>();

        BusinessStore store = Child(go, "BusinessStore").AddComponent<BusinessStore>();
        store.journalWindow = window;
        store.root = Child(store.gameObject, "Slots").transform;
        store.typeIcons = new System.Collections.Generic.List<Sprite>();
        foreach (BusinessItem.Type type in Enum.GetValues(typeof(BusinessItem.Type)))
        {
            store.typeIcons.Add(BlankSprite(type.ToString()));
        }
        GameObject slotGo = Child(store.gameObject, "Slot");
        slotGo.SetActive(false);
        UISlot slot = slotGo.AddComponent<UISlot>();
        slot.buyBtn = Child(slotGo, "BuyButton").AddComponent<Button>();
        slot.buyBtnObj = slot.buyBtn.gameObject;
        slot.moveBtn = Child(slotGo, "MoveButton").AddComponent<Button>();
        slot.moveBtnObj = slot.moveBtn.gameObject;
        slot.incomeBtn = Child(slotGo, "IncomeButton").AddComponent<Button>();
        slot.incomeBtnObj = slot.incomeBtn.gameObject;
        slot.reBuildBtn = Child(slotGo, "ReBuildButton").AddComponent<Button>();
        slot.reBuildBtnObj = slot.reBuildBtn.gameObject;
        slot.upgradeProgressBar = ProgressBar(slotGo, "UpgradeProgress");
        store.slotUITemplate = slotGo;
    }

    // The animal area's page: the area's quests, the day's progress; its journal part unused (left inactive).
    private static void BuildAnimalArea(UIAnimalAreaWindow window)
    {
        GameObject journal = Child(window.gameObject, "QuestJournal");
        journal.SetActive(false);
        window.questJournal = journal.AddComponent<UIQuestJournal>();
        window.dailyQuestProgress = ProgressBar(window.gameObject, "DayProgress");
        window.questsContainer = Child(window.gameObject, "Quests").AddComponent<UIAnimalQuestsContainer>();
        UIAnimalAreaObject area = Template<UIAnimalAreaObject>(window.gameObject, "Area");
        area.uiQuestJournal = window.questJournal;
        window.questsContainer.uiAreaObject = area;
        UIQuestElement quest = window.questsContainer.elementTemplate = Template<UIQuestElement>(window.questsContainer.gameObject, "Quest");
        Tween(quest.gameObject, "spawn");
        Tween(quest.gameObject, "close");
    }

    // The shop: a tab for each pack type, and the chosen pack's items in pages of the scroll view (a page of item
    // cards, each with its price buttons and a place for the item's icon in each state).
    private static void BuildShop(GameObject go)
    {
        UIShopTypeContainer types = Child(go, "Types").AddComponent<UIShopTypeContainer>();
        types.elementTemplate = Template<UIShopTypeObject>(types.gameObject, "Type");
        UIScrollRectShop pages = types.shopItemsPanel = Child(go, "Pages").AddComponent<UIScrollRectShop>();
        pages.content = (RectTransform)Child(go, "Content", true).transform;
        pages.emptyPage = (RectTransform)Child(go, "EmptyPage", true).transform;
        pages.dotHolder = Child(go, "Dots").transform;
        pages.templateDot = Template<UIScrollRectPageDot>(go, "Dot");
        pages.canvas = pages.gameObject.AddComponent<Canvas>();
        UIShopItemContainer page = types.itemContainer = pages.templateContainer = Template<UIShopItemContainer>(go, "Page", true);
        page.rectTransform = (RectTransform)page.transform;
        UIShopItem item = page.elementTemplate = Template<UIShopItem>(page.gameObject, "Item");
        UIPrice price = Child(item.gameObject, "Price").AddComponent<UIPrice>();
        price.button = Child(price.gameObject, "PriceButton").AddComponent<Button>();
        item.prices = new[] { price };
        item.lockedStatus = Template<UIShopStatus>(item.gameObject, "Locked");
        item.unlockedStatus = Template<UIShopStatus>(item.gameObject, "Unlocked");
        item.boughtStatus = Template<UIShopStatus>(item.gameObject, "Bought");
    }

    // The training: a tab for each animal, and the chosen animal's training cards (progress, price and play buttons).
    private static void BuildTraining(GameObject go)
    {
        UITraingTypeContainer types = Child(go, "Types").AddComponent<UITraingTypeContainer>();
        types.elementTemplate = Template<UITrainingType>(types.gameObject, "Type");
        types.itemContainer = Child(go, "Items").AddComponent<UITrainingItemContainer>();
        UITrainingItem card = types.itemContainer.elementTemplate = Template<UITrainingItem>(types.itemContainer.gameObject, "Card");
        card.progressBar = ProgressBar(card.gameObject, "Progress");
    }

    private static UIProgressBar ProgressBar(GameObject parent, string name)
    {
        GameObject bar = Child(parent, name);
        bar.AddComponent<Slider>();
        return bar.AddComponent<UIProgressBar>();
    }

    // An element template, saved inactive under its container.
    private static T Template<T>(GameObject parent, string name, bool rect = false) where T : Component
    {
        GameObject go = Child(parent, name, rect);
        go.SetActive(false);
        return go.AddComponent<T>();
    }
}
