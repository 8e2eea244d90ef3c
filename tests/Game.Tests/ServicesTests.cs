// The game's services around play, through its own classes and the stand-ins that answer for the outside world:
// the zoo and level shares (J35), Facebook canvas payments (J36), achievements while signed out and the no-fail streak
// (J37), local and push notifications (J38), a business slot's video cooldown (J39), the settings window (J40),
// session tracking and logs sent to the server (J41), and the garden's billboards, quit popup, camera, tooltips and
// passers (J45). The game server is the project's stand-in on a free loopback port.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Area730.Notifications;
using Assets.Scripts.Core;
using Assets.Scripts.PushNotification;
using TMPro;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

[Collection("Engine")]
public class ServicesTests : IDisposable
{
    private const int MAX_HEARTS = 5;
    private const int HEART_RECOVERY_TIME = 1800;

    private readonly GameContent _content = new GameContent();
    private GameServerStandIn _server;
    private TcpListener _silentServer;

    public ServicesTests()
    {
        Device.openedUrls.Clear();
        Device.quitRequested = false;
        RegisterSettings("http://127.0.0.1:1/");
        StartServerConnection();
    }

    public void Dispose()
    {
        if (_server != null)
        {
            _server.Dispose();
        }
        if (_silentServer != null)
        {
            _silentServer.Stop();
        }
        _content.Dispose();
    }

    // ---- J35 share ----

    [Fact]
    public void J35_TheZooShareShowsItsCaptureAndClosesWhenThePlayerComesBackFromSharing()
    {
        StartGame();
        GameObject root = new GameObject("UIRoot");
        Canvas canvas = root.AddComponent<Canvas>();
        UIZooShareWindow window = Window<UIZooShareWindow>(root.transform, "ZooShareWindow");
        root.AddComponent<UIMainController>();
        GameObject cameraObject = new GameObject("MainCamera");
        cameraObject.SetActive(false);
        cameraObject.AddComponent<Camera>();
        cameraObject.AddComponent<CameraController>();
        cameraObject.SetActive(true);
        SharingManager.CreateInstance();

        window.SetData("Zoo", "My zoo", "Look at my zoo", "zoo_share.png");
        window.OpenWindow();
        Assert.True(window.sharingButton.activeSelf);
        Assert.False(window.sharingToFacebookButton.activeSelf);

        window.OnSubmitButtonAction();
        Assert.True(Runner.RunUntil(() => window.mainImage.sprite != null, 10f));
        Assert.True(File.Exists(Path.Combine(_content.Data, "zoo_share.png")));
        Assert.Equal(Screen.width, window.texture.width);
        Assert.Equal(RenderMode.ScreenSpaceOverlay, canvas.renderMode);

        window.OnShareButtonAction();
        Runner.Run(0.5f);
        Assert.True(SharingManager.Instance.isProcessing);
        Assert.True(window.IsWindowVisible());
        Runner.SendApplicationFocus(false);
        Runner.SendApplicationFocus(true);
        Runner.Run(0.5f);
        Assert.False(SharingManager.Instance.isProcessing);
        Assert.False(window.IsWindowVisible());
    }

    [Fact]
    public void J35_TheLevelSharePostsToFacebookOnceThePlayerSignsInAndGoesBackToTheLevel()
    {
        StartGame();
        GameObject root = new GameObject("UIRoot");
        UIMatch3ShareWindow window = Window<UIMatch3ShareWindow>(root.transform, "Match3ShareWindow");
        UIBaseWindow levelComplete = Window<UIBaseWindow>(root.transform, "LevelComplete");
        root.AddComponent<UIMainController>();
        SharingManager.CreateInstance();
        window.SetData("Level 3", "Level 3", "I won level 3", "level_share.png", new Texture2D(64, 32));

        window.OpenWindow();
        Assert.Equal("Level 3", window.titleText.text);
        Assert.Equal(64f, window.mainImage.sprite.rect.width);
        Assert.True(window.sharingButton.activeSelf);

        // The post waits for the publish sign-in that the player gives in the sign-in dialog.
        window.OnPostToFacebookButtonAction();
        Runner.Run(2f);
        Assert.True(window.IsWindowVisible());
        Assert.False(levelComplete.IsWindowVisible());

        UnityEngine.Object.FindObjectOfType<Facebook.Unity.FacebookLoginDialog>().SignIn();
        Runner.Run(0.5f);
        Assert.False(window.IsWindowVisible());
        Assert.True(levelComplete.IsWindowVisible());
    }

    // ---- J36 Facebook canvas payments ----

    [Fact]
    public void J36_AFacebookCanvasPaymentFailsAndGivesNothing()
    {
        // The special offers are asked from a server that never answers: the mobile store's billing, which the
        // offers' answer would start, stays unstarted.
        _silentServer = new TcpListener(IPAddress.Loopback, 0);
        _silentServer.Start();
        ResourceManager.ClearCache();
        RegisterSettings("http://127.0.0.1:" + ((IPEndPoint)_silentServer.LocalEndpoint).Port + "/");
        GameController game = StartGame();
        AssetBundlesLoader.Instance.AddBundleParams(new BundleParams { name = "uibundle", version = 1 });
        game.SpecialOffers = new SpecialOffersController();
        FBPaymentSystem payments = new FBPaymentSystem();
        payments.InitializePaymentSystem(IapController.Instance);
        Assert.True(payments.IsInitialized());
        FBProduct product = (FBProduct)payments.CreateProductByStoreData(SimpleJSON.JSON.Parse(
            "{\"productKey\":\"coins_small\",\"gpProductId\":\"gp.coins_small\",\"iosProductId\":\"ios.coins_small\"," +
            "\"productType\":\"consumable\",\"price\":\"1.99\",\"rewards\":[{\"id\":\"Coins\",\"amount\":\"500\"}]}"));
        Assert.Equal("coins_small", product.FBKey);
        int coins = game.GetCoins();

        payments.BuyProduct(product);
        FbPayments.BuyProduct(new ProductItem(new StoreProductData { ProductKey = "coins_small", Price = 1.99f }));
        Runner.Run(1f);

        Assert.Equal(coins, game.GetCoins());
        Assert.Empty(payments.GetConsumedOnClientPaymentIds());
        Assert.Empty(StorageController.Instance.IAPHistory.GetItems());
    }

    // ---- J37 achievements and leaderboards ----

    [Fact]
    public void J37_AchievementsWhileSignedOutAreMarkedUnreportedOnce()
    {
        StartGame();
        SocialServices.Init();
        Achievements achievements = Achievements.CreateInstance();
        List<ProgressData.AchievementData> completed = StorageController.Instance.Progress.CompletedAchievements;

        achievements.RestoreLocation(1);
        achievements.RestoreLocation(1);
        achievements.RestoreLocation(4);

        Assert.Equal(new[] { SocialServices.AchievementIds.RestoreLocation1, SocialServices.AchievementIds.CompleteTutorial },
            completed.Select(a => a.id).ToArray());
        Assert.All(completed, a => Assert.False(a.value));
    }

    [Fact]
    public void J37_TheNoFailStreakReportsEachThresholdAndALostLifeStartsItAgain()
    {
        GameController game = StartGame();
        SocialServices.Init();
        Achievements achievements = Achievements.CreateInstance();
        List<ProgressData.AchievementData> completed = StorageController.Instance.Progress.CompletedAchievements;

        for (int i = 0; i < 4; i++)
        {
            achievements.LevelComleted();
        }
        Assert.Empty(completed);
        achievements.LevelComleted();
        Assert.Equal(new[] { SocialServices.AchievementIds.Complete5LevelWithOutFail }, completed.Select(a => a.id).ToArray());

        game.OnLoseLife.Invoke();
        Assert.Equal(0, StorageController.Instance.Progress.LevelsInRowWithOutFail);
        for (int i = 0; i < 9; i++)
        {
            achievements.LevelComleted();
        }
        Assert.Single(completed);
        achievements.LevelComleted();
        Assert.Equal(SocialServices.AchievementIds.Complete10LevelWithOutFail, completed.Last().id);

        // A booster's first use is its tutorial; only a later use counts.
        achievements.TrackUseBooster(BoosterType.Hammer);
        Assert.Equal(2, completed.Count);
        achievements.TrackUseBooster(BoosterType.Hammer);
        Assert.Equal(SocialServices.AchievementIds.UseAnyPowerOutsideTutorial, completed.Last().id);
    }

    // ---- J38 notifications ----

    [Fact]
    public void J38_TheHeartsNotificationIsScheduledForWhenTheLastHeartIsBack()
    {
        StartGame();
        AndroidNotifications.scheduleNotification(new NotificationBuilder(99, "old", "old").build());
        ProgressData progress = StorageController.Instance.Progress;
        progress.Hearts = 2;
        progress.WaitingForNextHeart = true;
        progress.NextHeartRecoveryTime = DateTimeUtils.GetCurrentTime() + 600;

        NotificationsController notifications = new NotificationsController();
        Assert.Empty(AndroidNotifications.ScheduledNotifications);
        notifications.ScheduleAllLocalNotifications();

        Notification scheduled = Assert.Single(AndroidNotifications.ScheduledNotifications);
        long expected = (600 + HEART_RECOVERY_TIME * (MAX_HEARTS - 2 - 1)) * 1000L;
        Assert.InRange(scheduled.DelayMs, expected - 2000, expected);

        // Rescheduled on the next pause under the next id (the last one is kept in the player prefs).
        notifications.CancelAllLocalNotifications();
        notifications.ScheduleAllLocalNotifications();
        Assert.Equal(scheduled.Id + 1, Assert.Single(AndroidNotifications.ScheduledNotifications).Id);

        progress.WaitingForNextHeart = false;
        notifications.CancelAllLocalNotifications();
        notifications.ScheduleAllLocalNotifications();
        Assert.Empty(AndroidNotifications.ScheduledNotifications);
    }

    [Fact]
    public void J38_ThePushToggleTurnsPushesOffAndOnAndAReceivedTokenReachesTheServer()
    {
        StartGame();
        GameServerAccount account = LogIn();
        GameObject root = new GameObject("UIRoot");
        UISettingsWindow settings = Window<UISettingsWindow>(root.transform, "Settings");
        root.AddComponent<UIMainController>();
        PushNotificationController.CreateInstance();
        Toggle pushToggle = GetField<Toggle>(settings, "_pushToggle");

        settings.OnPushButtonClick();
        Assert.False(GameController.PushEnabled);
        Assert.False(DevToDev.PushManager.PushNotificationsEnabled);
        Assert.False(pushToggle.isOn);

        settings.OnPushButtonClick();
        Assert.True(GameController.PushEnabled);
        Assert.True(DevToDev.PushManager.PushNotificationsEnabled);
        Assert.True(pushToggle.isOn);

        DevToDev.PushManager.PushTokenReceived("push-token-1");
        Assert.Equal("push-token-1", Assets.Scripts.Analytics.Core.AnalyticsController.Instance.PushToken);
        Assert.True(Runner.RunUntil(() => _server.Tracked.Any(t => t.Body.Contains("push-token-1")), 10f));
        Assert.Contains(_server.Tracked, t => t.Body.Contains("\"push_token\"") && t.AccountId == account.Id);
    }

    // ---- J39 rewarded ads ----

    [Fact]
    public void J39_ASlotOnCooldownCountsDownInsteadOfOfferingItsVideo()
    {
        StartGame();
        AdvertisementManager ads = AdvertisementManager.CreateInstance(false);
        int index = ads.advertisements.FindIndex(a => a.playType == PlayType.OnScene);
        AdvertisementData.SAdvertisement cooldown = ads.advertisements[index];
        cooldown.time = DateTimeUtils.GetCurrentTime() + 3725;
        ads.advertisements[index] = cooldown;

        UIBusinessSlot slot = Behaviour<UIBusinessSlot>("BusinessSlot");
        slot.SetModel(new UIBusinessSlotData { adsType = PlayType.OnScene });
        Runner.Frame();

        Assert.False(slot.getMoneyButton.activeSelf);
        Assert.True(slot.counter.gameObject.activeSelf);
        Assert.Contains(slot.counter.text, new[] { "1:2:5", "1:2:4" });
    }

    // ---- J40 settings ----

    [Fact]
    public void J40_MusicSoundAndTheNameChosenInTheSettingsAreKept()
    {
        GameController game = StartGame();
        GameObject root = new GameObject("UIRoot");
        UIUserInputWindow input = Window<UIUserInputWindow>(root.transform, "UserInput");
        UISettingsWindow settings = Window<UISettingsWindow>(root.transform, "Settings");
        root.AddComponent<UIMainController>();
        AudioManager audio = Behaviour<AudioManager>("AudioManager");
        audio.UpdateAll();

        settings.OpenWindow();
        Assert.True(GetField<Toggle>(settings, "_musicToggle").isOn);
        settings.OnSwitchMusic(false);
        settings.OnSwitchSound(false);
        Assert.False(audio.gameMusic.enabled);
        Assert.False(audio.uiAudioSource.enabled);

        settings.OnChangeNameButtonClick();
        Assert.True(input.IsWindowVisible());
        Assert.Equal(15, input.inputField.characterLimit);
        input.inputField.text = "Emma";
        input.OnSubmitButtonClick();
        Assert.Equal("Emma", game.GetUserInput("name"));
        Assert.False(input.IsWindowVisible());

        // Another start of the game reads the choices back.
        UnityEngine.Object.Destroy(audio.gameObject);
        Runner.Frame();
        AudioManager restarted = Behaviour<AudioManager>("AudioManager");
        restarted.UpdateAll();
        Assert.False(restarted.IsMusicOn());
        Assert.False(restarted.IsSoundOn());
        settings.CloseWindow();
        settings.OpenWindow();
        Assert.False(GetField<Toggle>(settings, "_musicToggle").isOn);
        Assert.False(GetField<Toggle>(settings, "_soundToggle").isOn);
    }

    [Fact]
    public void J40_TheNameFieldRefusesALeadingSpaceDoubleSpacesAndSymbols()
    {
        GameObject root = new GameObject("UIRoot");
        UIUserInputWindow input = Window<UIUserInputWindow>(root.transform, "UserInput");
        root.AddComponent<UIMainController>();
        input.OpenPopup(p => { }, new UserInputPopupParameters { Text = "Name", CharacterLimit = 15 });

        // Typed one character at a time, as the keyboard sends them.
        input.inputField.Append(" Em!ma  Ёлка_7?");
        Assert.Equal("Emma Ёлка_7", input.inputField.text);
    }

    [Fact]
    public void J40_AHighRatingOpensTheStoreAndALowOneWritesToSupport()
    {
        GameController game = StartGame();
        StartServer();
        GameObject root = new GameObject("UIRoot");
        UIRateUsPopup rateUs = Window<UIRateUsPopup>(root.transform, "RateUsPopup");
        UISettingsWindow settings = Window<UISettingsWindow>(root.transform, "Settings");
        root.AddComponent<UIMainController>();
        LogSystem.LogManager.CreateInstance();
        StorageController.Instance.Progress.Match3Key = "quest_1";

        settings.OnRateUsButtonClick();
        Assert.True(rateUs.IsWindowVisible());
        rateUs.Estimate(4);
        rateUs.RateUs();
        Assert.Contains(Device.openedUrls, u => u.Contains("play.google.com"));
        Assert.True(StorageController.Instance.Progress.EverRatedUs);
        Assert.Contains(DevToDev.Analytics.Events, e => e.StartsWith("CustomEvent rate_app") && e.Contains("stars=4") && e.Contains("store_proceed=1"));

        Device.openedUrls.Clear();
        rateUs.Estimate(3);
        rateUs.RateUs();
        string mail = Assert.Single(Device.openedUrls);
        Assert.StartsWith("mailto:support@mail.example?subject=", mail);
    }

    // ---- J41 session tracking and logs to the server ----

    [Fact]
    public void J41_OfflineSessionEventsOutliveARestartAndAreSentOnceWhenLoggedIn()
    {
        StartGame();
        StartServer();
        GameServer.Instance.ChangeAccount(new GameServerAccount(string.Empty, string.Empty));
        SessionTracker tracker = new SessionTracker();
        tracker.AddEvent(GameServerOfflineEventType.SetLevel);
        tracker.SaveSession();

        SessionTracker restarted = new SessionTracker();
        GameServerAccount account = LogIn();
        restarted.TrackOfflineEvents();

        Assert.True(Runner.RunUntil(() => _server.Tracked.Any(t => t.Op == "track.offline"), 10f));
        GameServerStandIn.Record sent = _server.Tracked.Single(t => t.Op == "track.offline");
        Assert.Equal(account.Id, sent.AccountId);
        Assert.Contains("SET_LEVEL", sent.Body);
        Assert.Contains("DISCONNECT", sent.Body);

        Runner.Run(0.5f);
        restarted.TrackOfflineEvents();
        Runner.Run(0.5f);
        Assert.Single(_server.Tracked, t => t.Op == "track.offline");
    }

    [Fact]
    public void J41_TheRecentLogIsSentToTheServerAndKeepsOnlyItsNewestPart()
    {
        StartServer();
        GameServerAccount account = LogIn();
        LogsToServer logs = LogsToServer.CreateInstance();
        Debug.Log("first line " + new string('a', 20000));
        Debug.Log("last line");

        logs.SendLog();

        Assert.True(Runner.RunUntil(() => _server.Logs.Length > 0, 10f));
        string body = _server.Logs.Last().Body;
        Assert.Contains("last line", body);
        Assert.DoesNotContain("first line", body);
        Assert.InRange(body.Length, 19000, 20100);
    }

    // ---- J45 garden life ----

    [Fact]
    public void J45_BillboardsShowTheAvailableBannersAndOpenTheirLinkWhenAccepted()
    {
        StartGame();
        GameObject root = new GameObject("UIRoot");
        UIAskAdsPopup ask = Window<UIAskAdsPopup>(root.transform, "OurApplicationsPopup");
        UIQuitGamePopup quit = Window<UIQuitGamePopup>(root.transform, UIConstants.POPUP_QUIT_GAME);
        root.AddComponent<UIMainController>();

        BillboardSettings billboards = ScriptableObject.CreateInstance<BillboardSettings>();
        billboards.bannerItems = new List<BillboardData>
        {
            new BillboardData { id = "a", isAvailableNow = true, bannerType = BillboardType.Left, sprite = BillboardSprites.Baner_v1, androidLink = "https://store.example/a" },
            new BillboardData { id = "b", isAvailableNow = false, bannerType = BillboardType.Left, sprite = BillboardSprites.Baner_v2, androidLink = "https://store.example/b" },
            new BillboardData { id = "c", isAvailableNow = true, bannerType = BillboardType.Left, sprite = BillboardSprites.Baner_v3, androidLink = "https://store.example/c" },
            new BillboardData { id = "d", isAvailableNow = false, bannerType = BillboardType.Right, sprite = BillboardSprites.Baner_v4, androidLink = "https://store.example/d" },
        };
        List<Sprite> sprites = new List<Sprite>();
        foreach (BillboardSprites name in Enum.GetValues(typeof(BillboardSprites)))
        {
            Sprite sprite = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f));
            sprite.name = name.ToString();
            sprites.Add(sprite);
        }
        BillboardItem[] items = new BillboardItem[4];
        for (int i = 0; i < items.Length; i++)
        {
            items[i] = Behaviour<BillboardItem>("Billboard" + i);
            items[i].billboardType = i < 3 ? BillboardType.Left : BillboardType.Right;
        }
        GameObject managerObject = new GameObject("Billboards");
        managerObject.SetActive(false);
        BillboardManager manager = managerObject.AddComponent<BillboardManager>();
        manager.billboardSettings = billboards;
        manager._billboardItems = new List<BillboardItem>(items);
        manager._billboardSprites = sprites;
        managerObject.SetActive(true);

        Assert.Equal(new[] { "Baner_v1", "Baner_v3", "Baner_v1" }, items.Take(3).Select(b => b.banner.sprite.name).ToArray());
        Assert.False(items[3].gameObject.activeSelf);

        items[1].OnButtonFollowLinkClick();
        Assert.True(ask.IsWindowVisible());
        ask.OnContinueButtonAction();
        Assert.Equal(new[] { "https://store.example/c" }, Device.openedUrls.ToArray());

        quit.OpenPopup(p => { });
        quit.EndGameAction();
        Assert.True(Device.quitRequested);
    }

    [Fact]
    public void J45_TheGardenCameraStaysInsideItsVisibleAreaAndWithinItsZoomLimits()
    {
        GameObject root = new GameObject("UIRoot");
        root.AddComponent<UIMainController>();
        GameObject cameraObject = new GameObject("Main Camera");
        cameraObject.SetActive(false);
        cameraObject.AddComponent<Camera>().orthographic = true;
        CameraController camera = cameraObject.AddComponent<CameraController>();
        camera.initialOrthographicSize = camera.defaultOrthographicSize = 10f;
        camera.minOrthographicSize = 5f;
        camera.maxOrthographicSize = 15f;
        camera.defaultLerpValue = 5f;
        camera.zoomLerpValue = 5f;
        camera.epsilon = 0.01f;
        // A diamond: bottom, left, top, right; the camera's own half-size is kept inside it.
        camera.cameraVisiblePoly = new[] { new Vector2(0, -100), new Vector2(-100, 0), new Vector2(0, 100), new Vector2(100, 0) };
        cameraObject.SetActive(true);

        camera.MoveCameraToPosition(new Vector2(0, 200));
        Assert.Equal(0f, camera.GetPosition().x, 3);
        Assert.Equal(80f, camera.GetPosition().y, 3);

        camera.MoveCameraToPosition(new Vector2(10, 10));
        Assert.Equal(new Vector2(10, 10), camera.GetPosition());
        Runner.Run(3f);
        Assert.InRange(camera.GetDistanceToTargetPosition(), 0f, 0.05f);

        camera.ZoomCamera(0.1f);
        Runner.Run(3f);
        Assert.Equal(15f, camera.MainCamera.orthographicSize, 1);
        camera.ZoomCameraImmediately(10f);
        Assert.Equal(5f, camera.MainCamera.orthographicSize);
    }

    [Fact]
    public void J45_BackInTheGardenTheFirstTooltipWhoseConditionHoldsOpens()
    {
        StartGame();
        GameObject root = new GameObject("UIRoot");
        UIBaseWindow facebookTip = Window<UIBaseWindow>(root.transform, "TooltipFacebook");
        UIBaseWindow nextLevelTip = Window<UIBaseWindow>(root.transform, "TooltipNextLevel");
        UIBaseWindow levelTip = Window<UIBaseWindow>(root.transform, "TooltipLevel");
        UIBaseWindow secondLevelTip = Window<UIBaseWindow>(root.transform, "TooltipLevelAgain");
        root.AddComponent<UIMainController>();
        StorageController.Instance.Progress.Match3Level = 3;
        Tooltips.TooltipsController tooltips = Tooltips.TooltipsController.CreateInstance(false);
        // The tooltip list the settings bundle gives.
        tooltips.tooltipsDatabase = ScriptableObject.CreateInstance<Tooltips.TooltipDatabase>();
        tooltips.tooltipsDatabase.tooltips.Add(Tooltip("TooltipFacebook", Tooltips.TooltipData.Condition.Facebook_Logged_True, 3));
        tooltips.tooltipsDatabase.tooltips.Add(Tooltip("TooltipNextLevel", Tooltips.TooltipData.Condition.Default, 4));
        tooltips.tooltipsDatabase.tooltips.Add(Tooltip("TooltipLevel", Tooltips.TooltipData.Condition.Default, 3));
        tooltips.tooltipsDatabase.tooltips.Add(Tooltip("TooltipLevelAgain", Tooltips.TooltipData.Condition.Default, 3));

        tooltips.ShowTooltip();

        Assert.False(facebookTip.IsWindowVisible());
        Assert.False(nextLevelTip.IsWindowVisible());
        Assert.True(levelTip.IsWindowVisible());
        Assert.False(secondLevelTip.IsWindowVisible());
    }

    [Fact]
    public void J45_APasserComesIntoTheGardenAndWalksItsWaypoints()
    {
        using (GameContent content = GameContent.OfBuild())
        {
            GameController game = GameContent.EnterGarden();
            Assert.True(GameContent.Until(() => game.GetCharacterByName("Passer") != null, 10f), "no passer came");
            CharacterSystem.BaseCharacter passer = game.GetCharacterByName("Passer");
            // It sets off from its spawn point and stops on one of the other points its walk names.
            Assert.True(GameContent.Until(() => passer.MovementController.IsMoving, 5f), "the passer did not set off");
            Vector3 start = passer.GetPosition();
            GameContent.Play(0.5f);
            Assert.NotEqual(start, passer.GetPosition());
            Assert.True(GameContent.Until(() => !passer.MovementController.IsMoving, 10f), "the passer did not arrive");
            string target = passer.MovementController.GetLastTargetPointName();
            Assert.Contains(target, new[] { "MainPoint1", "MainPoint2", "MainPoint3" });
            Vector3 point = PathfinderManager.Instance.ZonePathfinder(PathfinderManager.WaypointsZone.Main).GetNamedPoint(target);
            Assert.InRange(Vector3.Distance(point, passer.GetPosition()), 0f, 0.15f);
            content.AssertRanCleanly("PassersController", "MainCharacterAI", "MovementController", "CharacterSystem.");
        }
    }

    // ---- helpers ----

    private static GameController StartGame()
    {
        StorageController storage = StorageController.CreateInstance(false);
        storage.data = new SaveUserData();
        // No save is written while the game waits to re-apply its data, as during its start.
        storage.WaitForReapply = true;
        GameController game = GameController.Instance;
        // The garden itself is not played here: only the controller's state is used. Its serialized fields are
        // what the garden scene gives them.
        game.enabled = false;
        Blanks.Fill(game.gameObject);
        return game;
    }

    private static void StartServerConnection()
    {
        GameObject api = new GameObject("GameServerAPI");
        // The updater stays off until the game server starts it, as on the scene's server object.
        api.AddComponent<GameServerUpdater>().enabled = false;
        api.AddComponent<GameServerAPI>();
    }

    private void StartServer()
    {
        if (_server != null)
        {
            return;
        }
        _server = GameServerStandIn.Start(0, _content.BundlesFolder, Encoding.UTF8.GetString(ConstantsNetwork.GetServerKeyBytes()));
        ResourceManager.ClearCache();
        RegisterSettings(_server.BaseUrl);
    }

    /// <summary>A new account on the server, logged in as the game does at its start.</summary>
    private GameServerAccount LogIn()
    {
        StartServer();
        GameServer.Instance.ChangeAccount(new GameServerAccount(string.Empty, string.Empty));
        bool done = false;
        GameServer.Instance.TryLogin(() => done = true, null);
        Assert.True(Runner.RunUntil(() => done, 10f));
#pragma warning disable CS0618
        GameServerAccount account = GameServer.Instance.GetAccount();
#pragma warning restore CS0618
        Assert.True(account.IsAuthorized(GameServerAuthType.Session));
        return account;
    }

    private static T Window<T>(Transform root, string windowName) where T : UIBaseWindow
    {
        GameObject go = new GameObject(windowName);
        go.SetActive(false);
        go.transform.SetParent(root, false);
        T window = go.AddComponent<T>();
        Blanks.Fill(go);
        return window;
    }

    /// <summary>A behaviour whose unset references are blank objects, awoken afterwards as a scene's are.</summary>
    private static T Behaviour<T>(string objectName) where T : MonoBehaviour
    {
        GameObject go = new GameObject(objectName);
        go.SetActive(false);
        T behaviour = go.AddComponent<T>();
        Blanks.Fill(go);
        go.SetActive(true);
        return behaviour;
    }

    private static Tooltips.TooltipData Tooltip(string windowId, Tooltips.TooltipData.Condition condition, int level)
    {
        return new Tooltips.TooltipData { tooltipWindowID = windowId, condition = condition, level = level };
    }

    private static T GetField<T>(object target, string fieldName)
    {
        return (T)target.GetType().GetField(fieldName, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(target);
    }

    private static void RegisterSettings(string serverUrl)
    {
        GeneralSettings general = ScriptableObject.CreateInstance<GeneralSettings>();
        general.serverBaseUrls = new[] { serverUrl, serverUrl, serverUrl };
        general.environment = GeneralSettings.Environment.Office;
        general.androidVersionCode = "1";
        general.DontEncryptLocalSaves = true;
        Resources.Register("GeneralSettings", () => general);

        GameSettings game = ScriptableObject.CreateInstance<GameSettings>();
        game.maxHearts = MAX_HEARTS;
        game.heartRecoveryTime = HEART_RECOVERY_TIME;
        game.sharingSettings = new GameSettings.SharingInfo { enableShare = true, enableFBShare = false };
        Resources.Register("GameSettings", () => game);
    }
}
