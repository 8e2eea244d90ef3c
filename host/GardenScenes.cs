/*
 * Registers builders for the start and garden scenes, for every window prefab in the table below
 * and for the assets the garden loads by path, then builds those objects on request. Register only
 * stores factories and scene builders, and the other host classes register theirs from it.
 * BuildGameStart and BuildCityMajor create a scene's objects directly in code. WindowPrefab is the
 * shared window builder, used by the registration loop and by GardenRewards: it adds the GameUI
 * and Journal parts, lets GardenBuildings, GardenMeta and OnlineServices add theirs by nameId,
 * then fills unset references two levels deep and hides nested windows. Child, Tween and
 * BlankSprite are small helpers shared with the other host classes.
 */
using System;
using System.Collections.Generic;
using BadgeSystem;
using DailyBonus;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// The garden side's scenes as their scene files hold them: GameStart (the start screen, login and bundle loading) and
// CityMajor (the garden), and the garden's window prefabs (Resources/UI/Windows/<nameId>). Unset serialized references
// get blank objects from the stand-in (Blanks).
public static class GardenScenes
{
    // The garden's windows the code asks UIMainController for by name (the match-3 ones are in Match3Scenes).
    private static readonly Dictionary<string, Type> WindowPrefabs = new Dictionary<string, Type>
    {
        { "GameUI", typeof(UIGameWindow) },
        { "Journal", typeof(UIQuestJournalWindow) },
        { "TasksForLevel", typeof(UIMatch3TaskWindow) },
        { "BuyBooster", typeof(UIBuyBoosterWindow) },
        { "CharacterDialogue", typeof(UICharacterDialogueWindow) },
        { "GameFUE", typeof(UIGameFUEWindow) },
        { "BankPopup", typeof(UIBankPopup) },
        { "GetMoreLives", typeof(UIMoreLivesPopUp) },
        { "LivesPopup", typeof(UILivesPopup) },
        { "LivesFullPopup", typeof(UILivesFullPopup) },
        { "LivesInboxPopup", typeof(UILivesInboxPopup) },
        { "AskLivesPopup", typeof(UIAskLivesPopup) },
        { "SendLivesPopup", typeof(UISendLivesPopup) },
        { "SpeedUpPopup", typeof(UISpeedUpPopup) },
        { "MaxMatch3LevelPopup", typeof(UIMaxMatch3LevelPopup) },
        { "MailPopup", typeof(UIMailPopup) },
        { "DailyBonusPopup", typeof(UIDailyBonusPopup) },
        { "MissingForNDaysPopup", typeof(UIMissingForNDaysPopup) },
        { "DayCompletedRewardPopup", typeof(UIDayCompletedRewardPopup) },
        { "ChapterCompletedRewardPopup", typeof(UIChapterCompletedRewardPopup) },
        { "LocationCompletePopup", typeof(UILocationCompletPopup) },
        { "AreaRewardPopup", typeof(UIAreaRewardPopup) },
        { "ReceiveCurrencyPopup", typeof(UIReceiveCurrencyPopup) },
        { "CustomizeBuilding", typeof(UICustomizeBuildingWindow) },
        { "CustomizeBuildingShop", typeof(UICustomizeBuildingShopWindow) },
        { "Business", typeof(UIBusinessWindow) },
        { "BuildWindow", typeof(Business.UIBuildPanel) },
        { "AskForMoveBusinessPopup", typeof(UIAskForMoveBusinessPopup) },
        { "AskAdsPopup", typeof(UIAskAdsPopup) },
        { "OurApplicationsPopup", typeof(UIAskAdsPopup) },
        { "BoosterUnlocked", typeof(UIBoosterUnlockedWindow) },
        { "ThanksForPurchasePopup", typeof(UIThanksForPurchasePopup) },
        { "ProgressMapPopup", typeof(UIProgressMapPopup) },
        { "TaskPanel", typeof(UITaskPanelWindow) },
        { "UserInput", typeof(UIUserInputWindow) },
        { "RateUsPopup", typeof(UIRateUsPopup) },
        { "FollowUsPopup", typeof(UIFollowUsPopup) },
        { "CopyIDPopup", typeof(UICopyIDPopup) },
        { "QuitGamePopup", typeof(UIQuitGamePopup) },
        { "ZooShareWindow", typeof(UIZooShareWindow) },
        { "Match3ShareWindow", typeof(UIMatch3ShareWindow) },
        { "InvitePopup", typeof(UIInvitePopup) },
        { "InviteFriendsPopup", typeof(UIInviteFriendsPopUp) },
        { "BackForFb", typeof(UIFacebookBackGround) },
        { "FacebookSignIn", typeof(UIFacebookloginPopUp) },
        { "ReceiveKeys", typeof(UIPopupWindow) },
        { "WaitBackground", typeof(UIWaitBackground) },
        { "BundlesLoadingScreen", typeof(UIBundlesLoadingScreen) },
        { "AnimalArea", typeof(UIAnimalAreaWindow) },
        { "Shop", typeof(UISimpleWindow) },
        { "Training", typeof(UISimpleWindow) },
    };

    // The cutscenes quests.xml names in onfinish.
    private static readonly string[] Cutscenes = { "Welcome", "Bench", "BenchPaint", "FountainPipes", "FountainBuilt", "Fountain", "Pond" };

    /// <summary>
    /// Nothing is built here: each call hands over a lambda or method group that runs only when its
    /// scene or path is asked for, so every lambda reads its captured values at that later time.
    /// </summary>
    public static void Register()
    {
        // References the scripts fill in at run time, not scene wiring: no blank stands in for them.
        UnityEngine.StandIn.Blanks.NeverBlank.Add(typeof(CameraController));
        // Each scene name maps to a method that creates the whole scene from scratch, with nothing
        // loaded from a scene file.
        SceneManager.Register("GameStart", BuildGameStart);
        SceneManager.Register("CityMajor", BuildCityMajor);
        GardenMeta.Register();
        GardenBuildings.Register();
        Resources.RegisterPrefab("Navigations/Waypoints", BuildWaypoints);
        GardenLife.Register();
        // The passers' data and their walk (settings bundle): the assets the bundle's assets reference by path.
        foreach (string asset in new[] { "PassersData/Passer", "CharacterActionsScriptableObjects/PasserWalk/Walk", "CharacterActionsScriptableObjects/PasserWalk/GoTo" })
        {
            // The key has no extension while the bundle lookup appends ".asset":
            // "PassersData/Passer" is keyed "Assets/SettingsBundles/PassersData/Passer" and read
            // from the "settings" bundle as that path plus ".asset".
            string path = "Assets/SettingsBundles/" + asset;
            // AssetBundlesLoader.Instance is read only when the factory runs, not while
            // registering.
            Resources.Register(path, () => AssetBundlesLoader.Instance.GetBundleAsset<ScriptableObject>("settings", path + ".asset"));
        }
        // The quests' cutscenes (settings bundle, ActionsScriptableObjects/<name>): kept with their stages and actions
        // (sub-assets, referenced by Resources path) under Resources/Cutscenes; the bundle's path answers with them.
        foreach (string cutscene in Cutscenes)
        {
            // Each lambda captures its own copy, so the key for "Welcome" loads
            // "Cutscenes/Welcome" and not the last name of the loop.
            string name = cutscene;
            Resources.Register("Assets/SettingsBundles/ActionsScriptableObjects/" + name,
                () => Resources.Load<Assets.Scripts.Cutscene.QuestObject>("Cutscenes/" + name));
        }
        // One icon per enum value, so a value added to SoftCurrencyType gets its icon path without
        // changes here.
        foreach (SoftCurrencyType currency in Enum.GetValues(typeof(SoftCurrencyType)))
        {
            string icon = "UI/Currency/" + currency;
            // The sprite is named after the text past the last slash: "UI/Currency/Coins" gives a
            // sprite named "Coins".
            Resources.Register(icon, () => BlankSprite(icon));
        }
        // The garden tutorials a newly unlocked booster shows (FUEController's unlock_booster_<type>) in the GameFUE window.
        foreach (BoosterType booster in Enum.GetValues(typeof(BoosterType)))
        {
            // Lower-cased, so BoosterType.TwoBombs gives "FUEPrefabs/unlock_booster_twobombs".
            string fue = "FUEPrefabs/unlock_booster_" + booster.ToString().ToLower();
            // The text after the first slash, "unlock_booster_twobombs" in the example, becomes
            // both the prefab's name and its stage's localization key in FUEPrefab.
            Resources.RegisterPrefab(fue, () => FUEPrefab(fue.Substring(fue.IndexOf('/') + 1)));
        }
        // Keys that share a type, such as AskAdsPopup and OurApplicationsPopup, still get separate
        // prefabs that differ by nameId.
        foreach (KeyValuePair<string, Type> w in WindowPrefabs)
        {
            string nameId = w.Key;
            Type type = w.Value;
            Resources.RegisterPrefab("UI/Windows/" + nameId, () => WindowPrefab(nameId, type));
        }
        // GardenRewards.Register, called after this loop, registers its own builders under
        // "UI/Windows/BankPopup" and "UI/Windows/MissingForNDaysPopup", two paths this loop has
        // just registered.
        GardenRewards.Register();
        SettingsWindow.Register();
        OnlineServices.Register();
    }

    private static void BuildGameStart()
    {
        // The loader is the parent the server API object and OnlineServices' objects hang on.
        SceneLoader sceneLoader = new GameObject("SceneLoader").AddComponent<SceneLoader>();

        GameObject api = new GameObject("GameServerAPI");
        api.transform.SetParent(sceneLoader.transform, false);
        api.AddComponent<GameServerAPI>();
        // The updater is added disabled, so its Update does not run until something enables it.
        api.AddComponent<GameServerUpdater>().enabled = false;
        new GameObject("LogsToServer").AddComponent<LogsToServer>();
        OnlineServices.BuildGameStart(sceneLoader);

        // The Canvas with a GraphicRaycaster lets the windows under this root receive clicks; the
        // root is also the windows' parent.
        GameObject ui = new GameObject("UIMainController");
        ui.AddComponent<Canvas>();
        ui.AddComponent<GraphicRaycaster>();
        ui.AddComponent<UIMainController>().windowsRoot = ui.transform;
        // Three separate AudioSources on one object, one per field, so music, UI sounds and scene
        // sounds each have their own source.
        AudioManager audio = Child(ui, "AudioManager").AddComponent<AudioManager>();
        audio.gameMusic = audio.gameObject.AddComponent<AudioSource>();
        audio.uiAudioSource = audio.gameObject.AddComponent<AudioSource>();
        audio.sceneAudioSource = audio.gameObject.AddComponent<AudioSource>();
        // Only the start screen starts active; the other windows below are created inactive.
        UIStartScreenWindow startScreen = Window<UIStartScreenWindow>(ui, "StartScreen", true);
        startScreen.StartButton = Child(startScreen.gameObject, "StartButton");
        startScreen.StartButton.AddComponent<Button>().onClick.AddListener(startScreen.OnStartButtonClick);
        // The "select" tween lasts 0.3 seconds and does not play by itself; when it completes, its
        // listeners run in the order added: switch to the loading screen, close the start screen,
        // then start the game.
        DOTweenAnimation select = startScreen.StartButton.AddComponent<DOTweenAnimation>();
        select.id = "select";
        select.autoPlay = false;
        select.duration = 0.3f;
        select.onComplete.AddListener(() => startScreen.SwitchWindow("SceneLoadingScreen"));
        select.onComplete.AddListener(startScreen.CloseWindow);
        select.onComplete.AddListener(startScreen.StartGame);
        // A single hint key, so the loading screen has one hint to show.
        Window<UISceneLoadingScreen>(ui, "SceneLoadingScreen", false).hintTextKeys = new[] { "LoadingScreen.Hint1" };
        Window<UILostConnectionPopup>(ui, "LostConnection", false);
        Window<UIUpdatePopup>(ui, "UpdatePopup", false);
        Window<UISavesResolver>(ui, "SavesResolverWindow", false);

        // A single splash that fades in and out over 0.5 seconds each way; the empty override
        // array gives no platform its own timing.
        UISplashScreen.UISplash splash = new UISplashScreen.UISplash();
        splash.image = new GameObject("Splash").AddComponent<Image>();
        splash.image.transform.SetParent(ui.transform, false);
        splash.fadeInDuration = 0.5f;
        splash.fadeOutDuration = 0.5f;
        splash.ovverideTimes = new UISplashScreen.UISplash.OvveridePlatformTime[0];
        // The event is assigned before AddListener so the listener is attached to a known event
        // object.
        splash.OnEnd = new UnityEngine.Events.UnityEvent();
        // When the splash ends, the loader hides the splash screen.
        splash.OnEnd.AddListener(sceneLoader.HideSplashScreen);
        UISplashScreen splashScreen = new GameObject("UISplashScreen").AddComponent<UISplashScreen>();
        splashScreen.transform.SetParent(ui.transform, false);
        splashScreen.splashes = new List<UISplashScreen.UISplash> { splash };
    }

    private static void BuildCityMajor()
    {
        new GameObject("GameController").AddComponent<GameController>();

        GameObject camera = new GameObject("Main Camera");
        // The MainCamera tag is what Camera.main searches for.
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>().orthographic = true;
        camera.AddComponent<PhysicsRaycaster>();
        CameraController cameraController = camera.AddComponent<CameraController>();
        // The view starts at size 10, which is also the default; mouse and touch zoom share the
        // range 5 to 15, and both lerp values are 5.
        cameraController.initialOrthographicSize = cameraController.defaultOrthographicSize = 10f;
        cameraController.minOrthographicSize = cameraController.minOrthographicSizeTouch = 5f;
        cameraController.maxOrthographicSize = cameraController.maxOrthographicSizeTouch = 15f;
        cameraController.defaultLerpValue = cameraController.dragLerpValue = 5f;
        GardenBuildings.BuildScene();

        LocationAssetManager location = new GameObject("LocationAssetManager").AddComponent<LocationAssetManager>();
        // One location part: bundle "loc0def" with one atlas, "training_garden", whose sprite list
        // starts empty.
        location.locationParts.Add(new LocationAssetManager.LocationPart
        {
            bundleName = "loc0def",
            atlases = new List<LocationAssetManager.LocationSpritesAtlas>
            {
                new LocationAssetManager.LocationSpritesAtlas { spriteAtlasName = "training_garden", assets = new List<LocationAssetManager.LocationSprites>() }
            }
        });
        GardenMeta.BuildZones(new GameObject("BuildingZones"));

        UIScenePreloader preloader = new GameObject("UIScenePreloader").AddComponent<UIScenePreloader>();
        // Loading "UI/Windows/GameUI" goes through the builder registered in Register, so the
        // preloaded window is the one WindowPrefab makes.
        preloader.preloadPrefabs = new[] { Resources.Load<GameObject>("UI/Windows/GameUI").GetComponent<UIBaseWindow>() };
        // Both lists start empty; the match-3 scene's preloader puts this same GameUI window in
        // its unused list instead.
        preloader.preloadInstances = new List<UIBaseWindow>();
        preloader.unusedWindows = new List<UIBaseWindow>();

        new GameObject("DailyBonusController").AddComponent<DailyBonusController>();
        new GameObject("BadgeController").AddComponent<BadgeController>();
        // The passers' data is looked up under the name "Passers".
        new GameObject("Passers").AddComponent<PassersController>().dataBaseName = "Passers";
        GardenLife.BuildCityMajor();
        OnlineServices.BuildCityMajor();
    }

    // The garden's navigation points: one object per zone (PathfinderManager.WaypointsZone), its waypoints under it, on
    // a square (each linked to each, so walkers pass one another).
    private static GameObject BuildWaypoints()
    {
        GameObject root = new GameObject("Waypoints");
        foreach (string zone in new[] { "Main", "Birds" })
        {
            GameObject z = new GameObject(zone);
            z.transform.SetParent(root.transform, false);
            for (int i = 0; i < 4; i++)
            {
                GameObject point = new GameObject(zone + "Point" + i);
                point.transform.SetParent(z.transform, false);
                // With i from 0 to 3, (i % 2, i / 2) gives (0,0), (1,0), (0,1), (1,1), times 2:
                // the corners of a 2 by 2 square, at height 0 for Main and 5 for Birds.
                point.transform.localPosition = new Vector3(2f * (i % 2), zone == "Main" ? 0f : 5f, 2f * (i / 2));
            }
        }
        return root;
    }

    // A window prefab: its blank children filled a level deeper than the stand-in does by itself, and the windows and
    // map-attached icons nested in it saved hidden (the game shows them).
    public static GameObject WindowPrefab(string nameId, Type type)
    {
        GameObject go = new GameObject(nameId);
        ((UIBaseWindow)go.AddComponent(type)).nameId = nameId;
        // The GetComponent<UIGameWindow> calls below need the window to be a UIGameWindow, as the
        // table maps "GameUI".
        if (nameId == "GameUI")
        {
            Child(go, "JournalButton").AddComponent<UINotificationJournalIcon>();
            // The additional level's button, shown by the window once an animal area is unlocked.
            UIAdditionalMatch3Button additional = Child(go, "AdditionalMatch3Play").AddComponent<UIAdditionalMatch3Button>();
            // Saved hidden; the window shows it later.
            additional.gameObject.SetActive(false);
            additional.button = additional.gameObject.AddComponent<Button>();
            additional.button.onClick.AddListener(additional.OnClickButton);
            go.GetComponent<UIGameWindow>().additionalMatch3Play = additional.gameObject;
            // The three main counters are pre-made and marked main, unlike the level HUD's
            // counters, which leave mainCurrency unset.
            UICurrencyController currencies = Child(go, "Currencies").AddComponent<UICurrencyController>();
            go.GetComponent<UIGameWindow>().currencyController = currencies;
            GardenRewards.SaleNotifications(go.GetComponent<UIGameWindow>());
            foreach (SoftCurrencyType currency in new[] { SoftCurrencyType.Coins, SoftCurrencyType.Materials, SoftCurrencyType.Food })
            {
                UICurrencyItem item = Child(currencies.gameObject, currency.ToString()).AddComponent<UICurrencyItem>();
                item.type = currency;
                item.mainCurrency = true;
                currencies.preGeneratedItems.Add(item);
            }
            GardenLife.DialogueBubble(go.GetComponent<UIGameWindow>());
            DebugPanels.BuildTestPanel(go.GetComponent<UIGameWindow>());
        }
        // These builders run before the fill, so only the references they leave unset get blank
        // objects.
        GardenBuildings.BuildWindow(go, nameId);
        if (nameId == "Journal")
        {
            BuildJournal(go.GetComponent<UIQuestJournalWindow>());
        }
        GardenMeta.BuildWindow(go, nameId);
        OnlineServices.BuildWindow(nameId, go);
        UnityEngine.StandIn.Blanks.Fill(go);
        // The array is taken before the loop and includes inactive children and the root itself,
        // hence the skip; objects these calls add are not in it, so they are not filled in turn.
        foreach (Transform child in go.GetComponentsInChildren<Transform>(true))
        {
            if (child != go.transform)
            {
                UnityEngine.StandIn.Blanks.Fill(child.gameObject);
            }
        }
        // Any nested window or map-attached element, active or not, is deactivated; the root is
        // skipped, so its own active state is left as it was.
        foreach (Component c in go.GetComponentsInChildren<Component>(true))
        {
            if (c.gameObject != go && (c is UIBaseWindow || c is UIMapAttachedElement))
            {
                c.gameObject.SetActive(false);
            }
        }
        return go;
    }

    // The quest journal: the journal, its scroll view and the area list on one object (the list finds the journal
    // there); an area template with its notification, check mark and quest list, and a quest template; the tweens
    // their animations play by id.
    private static void BuildJournal(UIQuestJournalWindow window)
    {
        // The ScrollRect, the journal, its Canvas and the area container share one object, and
        // window.areas and the journal's AnimalAreaContainer point to the same container.
        GameObject scroll = Child(window.gameObject, "QuestJournal");
        scroll.AddComponent<ScrollRect>();
        window.questJournal = scroll.AddComponent<UIQuestJournal>();
        window.questJournal.canvasScrollView = scroll.AddComponent<Canvas>();
        window.areas = window.questJournal.AnimalAreaContainer = scroll.AddComponent<UIAnimalAreaContainer>();
        GameObject area = Child(scroll, "AreaTemplate");
        // Templates are saved inactive so only their clones appear.
        area.SetActive(false);
        UIAnimalAreaObject areaObject = window.areas.elementTemplate = area.AddComponent<UIAnimalAreaObject>();
        // Each Tween call adds its own DOTweenAnimation, so one object can hold several, told
        // apart by id: "open" and "close" on the check mark, "spawn" and "close" on the quest.
        Tween(area, "close");
        Child(area, "Notification").AddComponent<UINotification>();
        areaObject.checkMark = Child(area, "CheckMark").transform;
        Tween(areaObject.checkMark.gameObject, "open");
        Tween(areaObject.checkMark.gameObject, "close");
        areaObject.questsContainer = Child(area, "Quests").AddComponent<UIQuestsContainer>();
        GameObject quest = Child(areaObject.questsContainer.gameObject, "QuestTemplate");
        quest.SetActive(false);
        areaObject.questsContainer.elementTemplate = quest.AddComponent<UIQuestElement>();
        Tween(quest, "spawn");
        Tween(quest, "close");
    }

    internal static void Tween(GameObject go, string id)
    {
        // The same settings as the start button's "select" tween: 0.3 seconds, played only on
        // request.
        DOTweenAnimation tween = go.AddComponent<DOTweenAnimation>();
        tween.id = id;
        tween.autoPlay = false;
        tween.duration = 0.3f;
    }

    // A tutorial's prefab: one stage, its highlight and the text box's place, the text keyed by the tutorial's name.
    public static GameObject FUEPrefab(string name)
    {
        GameObject go = new GameObject(name);
        UIFUEObject fue = go.AddComponent<UIFUEObject>();
        UIFUEObject.FUEObjectStage stage = new UIFUEObject.FUEObjectStage();
        // The stage's elements are saved hidden.
        stage.stageElements = Child(go, "Stage0");
        stage.stageElements.SetActive(false);
        // The text box's place needs a RectTransform, so the anchor is created with one, unlike
        // the root.
        GameObject anchor = new GameObject("TextAnchor", typeof(RectTransform));
        anchor.transform.SetParent(go.transform, false);
        stage.textPanelPosition = (RectTransform)anchor.transform;
        stage.localizationTextKey = name;
        // A single stage, so the tutorial's text comes from one key, the prefab's name.
        fue.stages = new[] { stage };
        return go;
    }

    // Art the repo doesn't hold: a blank sprite named after its asset.
    internal static Sprite BlankSprite(string name)
    {
        // A 1 by 1 texture with a rect over its single pixel and a centred pivot.
        Sprite sprite = Sprite.Create(new Texture2D(1, 1), new Rect(0f, 0f, 1f, 1f), new Vector2(0.5f, 0.5f));
        // With no slash, LastIndexOf returns -1 and the whole name is kept; "UI/Currency/Food"
        // gives "Food".
        sprite.name = name.Substring(name.LastIndexOf('/') + 1);
        return sprite;
    }

    internal static GameObject Child(GameObject parent, string name, bool rect = false)
    {
        // The RectTransform is chosen at creation because rect is true.
        GameObject go = rect ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
        // Passing false keeps the child's local position and scale as created instead of keeping
        // its world position.
        go.transform.SetParent(parent.transform, false);
        return go;
    }

    // A window placed in the scene under the UI root, named by its nameId.
    private static T Window<T>(GameObject root, string nameId, bool shown) where T : UIBaseWindow
    {
        GameObject go = new GameObject(nameId);
        go.transform.SetParent(root.transform, false);
        // The active state is set before the script is added, so a hidden window's Awake is
        // deferred until it is activated, while a shown window's Awake runs before nameId is set
        // below.
        go.SetActive(shown);
        T window = go.AddComponent<T>();
        window.nameId = nameId;
        return window;
    }
}
