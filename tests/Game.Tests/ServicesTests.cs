// The game's services around play, through its own classes and the stand-ins that answer for the outside world:
// the level share (J35), Facebook canvas payments (J36), achievements while signed out and the no-fail streak
// (J37), local and push notifications (J38), a business slot's video cooldown (J39), the settings window (J40),
// session tracking and logs sent to the server (J41), and the garden's billboards, quit popup, camera, tooltips,
// passers, birds and gardener (J45). The game server is the project's stand-in on a free loopback port.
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
    public void J35_TheLevelSharePostsToFacebookOnceThePlayerSignsInAndGoesBackToTheLevel()
    {
        using (GameContent content = GameContent.OfBuild())
        {
            GameContent.ToGarden();
            GameContent.StartQuestLevel();
            GameContent.WinTheFirstLevel();
            GameContent.Play(1f);
            GameContent.Tap("UILevelCompleteWindow.OnShareButtonClick");
            UIMatch3ShareWindow window = UIMainController.Instance.GetWindow<UIMatch3ShareWindow>("Match3ShareWindow");
            Assert.True(window.IsWindowVisible());
            Assert.NotNull(window.texture);
            Assert.True(window.sharingButton.activeSelf);

            // The post waits for the publish sign-in that the player gives in the sign-in dialog.
            GameContent.Tap("UIMatch3ShareWindow.OnPostToFacebookButtonAction");
            GameContent.Play(2f);
            Assert.True(window.IsWindowVisible());
            GameContent.Tap("FacebookLoginDialog.SignIn");
            Assert.True(GameContent.Until(() => !window.IsWindowVisible() && GameContent.IsOpen("LevelComplete")),
                "the share did not go back to the level's window");

            // The shared win pays what the win pays unshared (lvl_0001 won on this board: 28 coins).
            int coins = GameController.Instance.GetCoins();
            GameContent.Tap("UILevelCompleteWindow.ButtonLocationAction");
            Assert.Equal(coins + 28, GameController.Instance.GetCoins());
        }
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

    // The garden's billboards show the banners its BillboardSettings make available (both left ones the one left banner),
    // a tapped one asks first and opens its link when accepted; the back button's quit popup ends the game.
    [Fact]
    public void J45_BillboardsShowTheAvailableBannersAndOpenTheirLinkWhenAccepted()
    {
        using (GameContent content = GameContent.OfBuild())
        {
            GameContent.EnterGarden();
            BillboardItem[] items = UnityEngine.Object.FindObjectsOfType<BillboardItem>();
            Assert.Equal(new[] { "Baner_v1", "Baner_v1", "Baner_v3" }, items.Select(b => b.banner.sprite.name).ToArray());

            GameContent.Tap("BillboardItem.OnButtonFollowLinkClick");
            Assert.True(GameContent.IsOpen("OurApplicationsPopup"));
            GameContent.Tap("UIAskAdsPopup.OnContinueButtonAction");
            Assert.Equal(new[] { "https://play.example.com/store/apps/details?id=com.example.puzzle" }, Device.openedUrls.ToArray());

            GameContent.Tap("UIMainController.ShowQuitGameWindow");
            GameContent.Tap("UIQuitGamePopup.EndGameAction");
            Assert.True(Device.quitRequested);
        }
    }

    // The garden's camera keeps its view inside the chapter's limits (GameSettings) and its zoom within the scene's.
    [Fact]
    public void J45_TheGardenCameraStaysInsideItsVisibleAreaAndWithinItsZoomLimits()
    {
        using (GameContent content = GameContent.OfBuild())
        {
            GameContent.EnterGarden();
            CameraController camera = CameraController.Instance;
            // The limits are a diamond (bottom, left, top, right): the top, less the view's height, stops the camera.
            camera.MoveCameraToPosition(new Vector2(0, 200));
            Assert.Equal(0f, camera.GetPosition().x, 3);
            Assert.Equal(40f - 2f * camera.MainCamera.orthographicSize, camera.GetPosition().y, 3);

            camera.MoveCameraToPosition(new Vector2(1, 1));
            Assert.True(GameContent.Until(() => camera.GetDistanceToTargetPosition() < 0.05f, 5f), "the camera did not get there");

            camera.ZoomCamera(0.1f);
            GameContent.Play(3f);
            Assert.Equal(camera.maxOrthographicSize, camera.MainCamera.orthographicSize, 1);
            camera.ZoomCameraImmediately(10f);
            Assert.Equal(camera.minOrthographicSize, camera.MainCamera.orthographicSize);
        }
    }

    // A won level back in the garden opens the first tooltip whose condition holds (Tooltips.asset): not the rate-us one
    // (a main-line level 2), but the follow-us one (any match-3 level).
    [Fact]
    public void J45_BackInTheGardenTheFirstTooltipWhoseConditionHoldsOpens()
    {
        using (GameContent content = GameContent.OfBuild())
        {
            GameContent.ToGarden();
            GameContent.StartQuestLevel();
            GameContent.WinTheFirstLevel();
            GameContent.Tap("UILevelCompleteWindow.ButtonLocationAction");

            Assert.True(GameContent.Until(() => GameContent.IsOpen("FollowUsPopup"), 10f), "no tooltip opened");
            Assert.False(GameContent.IsOpen("RateUsPopup"));
        }
    }

    [Fact]
    public void J45_APasserComesIntoTheGardenAndWalksItsWaypoints()
    {
        using (GameContent content = GameContent.OfBuild())
        {
            GameController game = GameContent.EnterGarden();
            Assert.True(GameContent.Until(() => game.GetCharacterByName("Passer") != null, 10f), "no passer came");
            CharacterSystem.BaseCharacter passer = game.GetCharacterByName("Passer");
            // It sets off from its spawn point for one of the other points its walk names, and stops there (or, when another
            // walker holds it, on the nearest free waypoint).
            Assert.True(GameContent.Until(() => passer.MovementController.IsMoving, 5f), "the passer did not set off");
            Vector3 start = passer.GetPosition();
            GameContent.Play(0.5f);
            Assert.NotEqual(start, passer.GetPosition());
            Assert.True(GameContent.Until(() => !passer.MovementController.IsMoving, 10f), "the passer did not arrive");
            string target = passer.MovementController.GetLastTargetPointName();
            Assert.Contains(target, new[] { "MainPoint1", "MainPoint2", "MainPoint3" });
            Assert.True(OnAWaypoint(passer), "the passer stopped between waypoints");
            content.AssertRanCleanly("PassersController", "MainCharacterAI", "MovementController", "CharacterSystem.");
        }
    }

    // Two birds (PassersData/Birds) come into the garden; their own AI, started as the garden opens, flies each between the
    // Birds zone's waypoints (CharacterActionsScriptableObjects/BirdDefaultIdle).
    [Fact]
    public void J45_BirdsFlyBetweenTheBirdsZonesWaypoints()
    {
        using (GameContent content = GameContent.OfBuild())
        {
            GameController game = GameContent.EnterGarden();
            foreach (string name in new[] { "Bird 0", "Bird 1" })
            {
                CharacterSystem.BaseCharacter bird = game.GetCharacterByName(name);
                Assert.True(GameContent.Until(() => bird.MovementController.IsMoving, 5f), name + " did not fly");
                Assert.True(GameContent.Until(() => !bird.MovementController.IsMoving, 20f), name + " did not land");
                Assert.Contains(bird.MovementController.GetLastTargetPointName(), new[] { "BirdsPoint0", "BirdsPoint1", "BirdsPoint2", "BirdsPoint3" });
                Assert.True(OnAWaypoint(bird), name + " landed between waypoints");
            }
            content.AssertRanCleanly("BirdsController", "MainCharacterAI", "MovementController", "CharacterSystem.");
        }
    }

    // The gardener the welcome brought in comes back with the save at the next start and idles as his AI says
    // (CharacterActionsScriptableObjects/GardenerDefaultIdle: a walk to one of the Main zone's points).
    [Fact]
    public void J45_TheGardenerComesBackWithTheSaveAndIdles()
    {
        using (GameContent content = GameContent.OfBuild())
        {
            GameContent.EnterGarden();
            Runner.SendApplicationPause(true);
            GameContent.Play(1f);

            content.Restart();
            CharacterSystem.BaseCharacter gardener = GameContent.EnterGarden().GetCharacterByName("Gardener");
            Assert.True(GameContent.Until(() => gardener.MovementController.IsMoving, 5f), "the gardener did not walk");
            Assert.True(GameContent.Until(() => !gardener.MovementController.IsMoving, 10f), "the gardener did not arrive");
            Assert.Contains(gardener.MovementController.GetLastTargetPointName(), new[] { "MainPoint0", "MainPoint1", "MainPoint2", "MainPoint3" });
            Assert.True(OnAWaypoint(gardener), "the gardener stopped between waypoints");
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

    /// <summary>Whether the character stands on one of its zone's waypoints.</summary>
    private static bool OnAWaypoint(CharacterSystem.BaseCharacter character)
    {
        PathfinderManager.WaypointsZone zone = character.MovementController.Zone;
        return Enumerable.Range(0, 4).Any(i => Vector3.Distance(character.GetPosition(),
            PathfinderManager.Instance.ZonePathfinder(zone).GetNamedPoint(zone + "Point" + i)) <= 0.15f);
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
