/*
 * Keeps the player's session running across scene loads. It builds and wires the game's
 * controllers, tracks hearts, infinite lives, soft currencies, boosters and match-3 progress held
 * in StorageController.Instance.Progress, and spawns and tracks scene characters. Start calls
 * Reset(true), which reads saved progress, creates the subsystems, applies the saved data, repairs
 * quest and building state and sends session analytics; SoftReset defers a second Reset until the
 * next scene change. The handler for SceneLoader's scene-changed event switches camera, action
 * playback, characters and UI between CityMajor and Match3Scene, while Update advances heart
 * regeneration and infinite-lives expiry every frame.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;
using System.Text;
using Assets.Scripts.Analytics;
using Assets.Scripts.Analytics.Addition;
using Assets.Scripts.AI;
using Assets.Scripts.Cutscene;
using Assets.Scripts.Quests;
using Gifts;
using Match3Engine;
using Shop;
using Training;
using Tooltips;
using LogSystem;
using UnityEngine;
using UnityEngine.Purchasing;
using Assets.Scripts.Core;
using Assets.Scripts.PushNotification;

/// <summary>
/// A single instance kept alive across scenes by DontDestroyOnLoad in Init. The progress it reads
/// and writes lives in StorageController.Instance.Progress, so that controller must exist before
/// Reset or any heart, currency or booster call.
/// </summary>
public class GameController : MonoSingleton<GameController>
{
    /// <summary>
    /// Invoked by RemoveOneHeart only after a heart is actually taken, never when hearts are
    /// already at zero.
    /// </summary>
    public UnityEngine.Events.UnityEvent OnLoseLife = null;
    /// <summary>
    /// One-shot callback: the scene-changed handler invokes it on the next arrival in CityMajor and
    /// then sets it to null, so callers must assign it again for each load they want to hear about.
    /// </summary>
    public Action OnGardenLoaded;
    /// <summary>
    /// Raised by SetLoadingState when loading completes in CityMajor directly after Match3Scene.
    /// </summary>
    public Action OnGardenOpenAfterMatch3;

    /// <summary>
    /// Static, so listeners can subscribe before the singleton exists; raised from Start after
    /// Reset(true), IAP, offers and character idles are set up, and before the A/B group is chosen.
    /// </summary>
    public static event Action OnGameReady;

    /// <summary>
    /// Raised by GetUserProgress each time saved data is read, which happens inside every Reset.
    /// </summary>
    public event GameEventDelegate<GameEventArgs> ProgressLoaded;

    /// <summary>
    /// Carries the old and new heart counts; raised by RemoveOneHeart and AddHearts only when the
    /// count really changes.
    /// </summary>
    public event GameEventDelegate<ValueChangedArgs<int>> HeartsChanged;

    public event GameEventDelegate<ValueChangedArgs<int>> CoinsChanged;

    public event GameEventDelegate<ValueChangedArgs<int>> StarsChanged;

    /// <summary>
    /// Raised by the private AddCurrency for every change to any soft currency, coins and stars
    /// included, with the type and the old and new balances.
    /// </summary>
    public event Action<SoftCurrencyType, ValueChangedArgs<int>> OnCurrencyChanged;

    /// <summary>
    /// Carries no values; raised by UpdateCurrencyChanged and directly from Reset as a signal to
    /// refresh every currency display.
    /// </summary>
    public event Action OnUpdateCurrencyChanged;

    /// <summary>
    /// Raised only when the whole list is replaced through SetUserInputDict, not by SetUserInput.
    /// </summary>
    public event Action OnUserInputChange;

    public event GameEventDelegate<ValueChangedArgs<int>> Mathc3LevelChanged;

    public GameSettings GameSettings { get; protected set; }

    public BoostersSettings BoostersSettings { get; protected set; }

    public LevelBoostersSettingsPack LevelBoosterSettings { get; protected set; }

    /// <summary>
    /// Loaded from asset bundles on first access and cached; if the loader returns null, the next
    /// access tries again.
    /// </summary>
    public Gifts.AllGiftsPacks AllGiftsPacks
    {
        get
        {
            if (this.allGiftsPacks == null)
            {
                this.allGiftsPacks = AssetBundlesLoader.Instance.GetAllGiftsPacksAsset(null, "AllGiftsPacks");
            }
            return this.allGiftsPacks;
        }
    }

    private Gifts.AllGiftsPacks allGiftsPacks;
    private AIActions _aiActions;
    private GameSettings _settings;
    /// <summary>
    /// Scene characters keyed by their characterName; AddCharacter adds or replaces entries and
    /// RemoveCharacter drops them.
    /// </summary>
    private Dictionary<string, CharacterSystem.BaseCharacter> _characters = new Dictionary<string, CharacterSystem.BaseCharacter>();
    /// <summary>
    /// The last character spawned or reused whose AI is flagged MainCharacter; Reset and each
    /// return to CityMajor move the camera to it, and the first-load camera focus needs it set.
    /// </summary>
    private CharacterSystem.BaseCharacter _mainCharacter;
    /// <summary>
    /// Registered animation objects, kept free of duplicates by AddAnimationObject and searched by
    /// name.
    /// </summary>
    private List<AnimationObject> _animationObjects = new List<AnimationObject>();
    private LocationAssetManager _locationAssetManager;
    /// <summary>
    /// Key and name pairs edited by SetUserInput; GetUserInputDict hands out this same list rather
    /// than a copy.
    /// </summary>
    private List<UserData.UserInput> _userInput = new List<UserData.UserInput>();
    public AIActions Actions;
    /// <summary>
    /// Time, in the seconds used by DateTimeUtils.GetCurrentTime, at which the ten-minute session
    /// timer was last started; SaveAnalyticsSession adds the time elapsed since then to
    /// checkEntryTime.
    /// </summary>
    private int lastEnterTime;
    /// <summary>
    /// Minutes between the last saved session time and the latest Reset; ResetAbsenceTime sets it
    /// back to zero.
    /// </summary>
    public float AbsenceTimeInMinutes { get; private set; }
    /// <summary>
    /// Set to true by the first CompleteLoading call and never cleared, so the first-load camera
    /// focus on the main character runs only once.
    /// </summary>
    public bool InitLoad { get; private set; }
    public bool IsCompleteLoading { get; private set; }
    public JournalController Journal { get; private set; }

    public NotificationsController Notifications { get; private set; }

    public LocationController Locations { get; set; }

    public FUEController FUE { get; set; }

    public SpecialOffersController SpecialOffers { get; set; }

    public MailSystem MailSystem { get; private set; }

    public AnimalAreaController AnimalAreaController { get; set; }

    public Business.BuildManager BuildManager { get; set; }

    public RepairSaveManager RepairSaveManager { get; set; }

    public UINotificationController UINotificationController { get; private set; }

    private UINotificationJournalIcon _uiNotificationJournalIcon;

    /// <summary>
    /// Found in the scene on first use and cached. Unity's null check also treats a destroyed icon
    /// as null, so a new search runs after the old icon is gone; the result is still null when no
    /// icon exists.
    /// </summary>
    public UINotificationJournalIcon UINotificationJournalIcon
    {
        get
        {
            if (_uiNotificationJournalIcon == null)
            {
                _uiNotificationJournalIcon = FindObjectOfType<UINotificationJournalIcon>();
            }
            return _uiNotificationJournalIcon;
        }
    }

    /// <summary>
    /// Stored inverted under Constants.PushDisableKey: 1 means disabled and 0 enabled. With no key
    /// saved, HasPush is false and notifications count as enabled; the setter writes PlayerPrefs to
    /// disk at once.
    /// </summary>
    public static bool PushEnabled
    {
        get
        {
            var value = PlayerPrefs.GetInt(Constants.PushDisableKey);
            return !HasPush || value != 1;
        }
        set
        {
            PlayerPrefs.SetInt(Constants.PushDisableKey, value ? 0 : 1);
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// Saves the setting before re-initialising the push controller, and skips that step when no
    /// controller instance exists yet.
    /// </summary>
    public void EnablePushNotifications()
    {
        GameController.PushEnabled = true;
        if (PushNotificationController.HasInstance)
        {
            PushNotificationController.Instance.InitPush();
        }
    }

    /// <summary>
    /// Saves the disabled flag, then re-initialises the push controller through its Instance
    /// accessor.
    /// </summary>
    public void DisablePushNotifications()
    {
        GameController.PushEnabled = false;
        PushNotificationController.Instance.InitPush();
    }

    public static bool HasPush
    {
        get
        {
            return PlayerPrefs.HasKey(Constants.PushDisableKey);
        }
    }

    private bool isInfiniteLives = false;
    public Action<bool> OnIsInfiniteLivesChange;

    /// <summary>
    /// The setter raises OnIsInfiniteLivesChange only when the value flips. UpdateInfinityLives
    /// assigns it every frame, so listeners hear each start and each expiry once.
    /// </summary>
    public bool IsInfiniteLives
    {
        get
        {
            return isInfiniteLives;
        }
        set
        {
            if (value != isInfiniteLives)
            {
                isInfiniteLives = value;
                EventHelper.SafeCall(OnIsInfiniteLivesChange, isInfiniteLives);
            }
        }
    }

    /// <summary>
    /// Set by SoftReset. The scene-changed handler carries out the deferred Reset on the next scene
    /// switch and then clears it.
    /// </summary>
    protected bool _softReset = false;
    public event Action OnSoftReset;

    /// <summary>
    /// Runs when the singleton is created, before Start. It keeps the object across scene loads,
    /// makes sure StorageController exists, and loads game, booster and per-level booster settings,
    /// which later currency, heart and booster calls depend on. The closing lines only log build
    /// and device details.
    /// </summary>
    protected override void Init()
    {
        base.Init();
        Application.runInBackground = false;
        DontDestroyOnLoad(gameObject);
        this.Actions = new AIActions();
        if (!StorageController.HasInstance)
        {
            StorageController.CreateInstance(false);
        }
        GameSettings = ResourceManager.GetGameSettings();
        this.BoostersSettings = AssetBundlesLoader.Instance.GetBoosterSettings(null, "BoosterSettings");
        this.LevelBoosterSettings = AssetBundlesLoader.Instance.GetLevelBoosterSettingsPack(null, "LevelBoostersSettingsPack");
        Debug.LogFormat(
            "GeneralSettings: BudildNumber {0} {1} {2} ", ResourceManager.GetGeneralSettings().GetBuildNumber(), ResourceManager.GetGeneralSettings().aplicationVersion, ResourceManager.GetGeneralSettings().bundleVersion);
        Debug.LogFormat("DeviceID: {0} Aplication.Version: {1} ", SystemInfo.deviceUniqueIdentifier, Application.version);
        Debug.LogFormat("GraphicsMemorySize {0} SystemMemorySize: {1}", SystemInfo.graphicsMemorySize, SystemInfo.systemMemorySize);
    }

    /// <summary>
    /// Rebuilds game state from saved data. WaitForReapply stays true from the first line until
    /// near the end. Controllers are created before StorageController.Instance.data.Apply, and
    /// buildings are loaded only after it. Start calls this with is_game_start true, which also
    /// runs the session analytics; the scene-changed handler calls it after SoftReset with the
    /// default false.
    /// </summary>
    public void Reset(bool is_game_start = false)
    {
        StorageController.Instance.WaitForReapply = true;
        Journal = new JournalController();
        Journal.ReadXml();
        Notifications = new NotificationsController();
        FUE = new FUEController();
        Locations = new LocationController();

        // Reads all saved data and raises ProgressLoaded before any of the systems below query
        // progress.
        GetUserProgress();

        SocialServices.Init();
        Achievements.CreateInstance();
        LoadNavigationPointsToScene();
        // A scripted action still running from before is stopped before quests are re-initialised.
        if (ActionManager.HasInstance && ActionManager.Instance.IsRunning)
        {
            ActionManager.Instance.Stop();
        }
        QuestSystem.Instance.Initialize();
        AdvertisementManager.CreateInstance();
        RequestsManager.CreateInstance();
        MailManager.CreateInstance();
        MailSystem = new MailSystem();

        // Animal areas are filled from QuestSystem, so QuestSystem.Instance.Initialize has to run
        // before this.
        AnimalAreaController = new AnimalAreaController();
        AnimalAreaController.LoadFromQuestSystem(QuestSystem.Instance);
        BuildManager = new Business.BuildManager();
        BuildManager.Init();
        UINotificationController = new UINotificationController();

        if (!ShopController.HasInstance)
        {
            ShopController.CreateInstance();
        }

        if (!TrainingController.HasInstance)
        {
            TrainingController.CreateInstance();
        }

        // Applies the loaded save to the systems created above; BuildManager.LoadBuildings runs
        // only after this.
        StorageController.Instance.data.Apply();
        BuildManager.LoadBuildings();

        if (!SharingManager.HasInstance)
        {
            SharingManager.CreateInstance();
        }

        // If the saved started flag is still set, the flag is cleared and one heart is charged
        // through TrySubstractHeart. That call does nothing when hearts are zero or infinite lives
        // are on, and when it does charge it also resets the winning streak and raises the losing
        // streak.
        if (IsMatch3LevelWasStarted())
        {
            Match3LevelStarted(false);
            TrySubstractHeart();
        }

        // Current time minus the last session time in seconds, then scaled to minutes: 5400
        // seconds become 90 minutes.
        AbsenceTimeInMinutes = DateTimeUtils.GetCurrentTime() - StorageController.Instance.GetLastSessionTime();
        AbsenceTimeInMinutes *= 1 / 60.0f;
        // May open the missing-for-days popup; see CheckForReturnBonus.
        CheckForReturnBonus();
        MessagesManager.Instance.Init();

        if (FacebookActions.IsFacebookLoggedIn())
        {
            StorageController.Instance.Progress.EverLoginToFacebook = true;
        }
        else
        {
            // The handler is removed before it is added, so repeated Resets leave exactly one
            // subscription.
            FacebookActions.OnFbLogin -= OnFbLogin;
            FacebookActions.OnFbLogin += OnFbLogin;
        }


        UINotificationController.Init();
        UpdateCurrencyChanged();
        EventHelper.SafeCall(OnUpdateCurrencyChanged);


        if (!TooltipsController.HasInstance)
        {
            TooltipsController.CreateInstance();
        }

        if (!ActionManager.Instance.IsRunning)
        {
            RepairSave();
        }

        LimitSceneCamera();

        if (CameraController.Instance != null && _mainCharacter != null)
        {
            CameraController.Instance.MoveCameraByTargetPosition(_mainCharacter.transform.position, CameraController.Instance.defaultLerpValue);
        }

        StorageController.Instance.SpawnSavedCharacters();
        UIMainController.Instance.GetWindow<UIGameWindow>("GameUI").UpdateMatch3Button();

        // Closes the window opened at the top of Reset, once characters and the UI button are in
        // place.
        StorageController.Instance.WaitForReapply = false;

        // Session counters and retention events are touched only by the Reset that Start triggers.
        if (is_game_start == true)
        {
            UpdateAnlyticsData();
        }
        DorneroEventsSender.Balance();
        QuestSystem.Instance.RunZeroQuests();

        if (!LevelAttempsAnalyticsObject.HasInstance)
        {
            LevelAttempsAnalyticsObject.CreateInstance();
        }

        UINotificationJournalIcon.UpdateJournalIcon(true);
    }

    /// <summary>
    /// Changes nothing at once. It closes windows, holds storage reapplication and sets _softReset;
    /// the full Reset, the OnSoftReset event and the save happen in the scene-changed handler on
    /// the next scene switch.
    /// </summary>
    public void SoftReset()
    {
        UIMainController.Instance.CloseAllWindowByEscape();
        StorageController.Instance.WaitForReapply = true;
        _softReset = true;
    }

    #region Loading

    /// <summary>
    /// Records the loading flag. When loading has just completed in CityMajor after Match3Scene, it
    /// raises OnGardenOpenAfterMatch3, runs CompleteLoading and lets FUE show any FUE scheduled
    /// during the level.
    /// </summary>
    public void SetLoadingState(bool isComplete)
    {
        IsCompleteLoading = isComplete;
        if (IsCompleteLoading && SceneLoader.Instance.CurrentSceneName == "CityMajor"
            && SceneLoader.Instance.LastSceneName == "Match3Scene")
        {
            EventHelper.SafeCall(OnGardenOpenAfterMatch3);
            CompleteLoading();
            FUE.TryShowScheduledFUE();
        }
    }

    /// <summary>
    /// Focuses the camera on the main character only on the first completed load in CityMajor while
    /// no scripted action runs; after that InitLoad blocks it.
    /// </summary>
    public void CompleteLoading()
    {
        if (SceneLoader.Instance.CurrentSceneName == "CityMajor" && !ActionManager.Instance.IsRunning
            && InitLoad == false)
        {
            FocusCameraToMainCharater();
        }

        InitLoad = true;
    }

    /// <summary>
    /// Acts only when a main character exists: reads the FocusCameraToMainCharater action and calls
    /// QuitStart when the read returns true.
    /// </summary>
    private void FocusCameraToMainCharater()
    {
        if (ActionManager.Instance != null && _mainCharacter != null)
        {
            if (ActionManager.Instance.ReadFromScriptableObject("FocusCameraToMainCharater", null, true))
            {
                ActionManager.Instance.QuitStart();
            }
        }
    }

    #endregion

    #region Infinity Lives

    /// <summary>
    /// From the inactive state, the start is set to now and the finish to now plus seconds: at time
    /// 1000 with 3600 seconds the finish becomes 4600. While active, the seconds extend the
    /// existing finish, so another 3600 moves 4600 to 8200; listeners are notified directly because
    /// the setter would not fire for an unchanged value.
    /// </summary>
    public void UseInfinityLives(int seconds)
    {
        if (!IsInfiniteLives)
        {
            StorageController.Instance.Progress.InfinityLivesStartTime = DateTimeUtils.GetCurrentTime();
            StorageController.Instance.Progress.InfinityLivesFinishTime = DateTimeUtils.GetCurrentTime() + seconds;

            IsInfiniteLives = true;
        }
        else
        {
            EventHelper.SafeCall(OnIsInfiniteLivesChange, isInfiniteLives);
            StorageController.Instance.Progress.InfinityLivesFinishTime += seconds;
        }
    }

    /// <summary>
    /// Seconds until infinite lives end, clamped to zero once the finish time has passed.
    /// </summary>
    public int GetInfinityLivesTimeLeft()
    {
        var timeleft = StorageController.Instance.Progress.InfinityLivesFinishTime - DateTimeUtils.GetCurrentTime();
        return timeleft >= 0 ? timeleft : 0;
    }

    #endregion

    /// <summary>
    /// Limits the camera to the visible polygon configured for the current chapter; skipped when
    /// either singleton is missing.
    /// </summary>
    private void LimitSceneCamera()
    {
        if (QuestSystem.Instance != null && CameraController.Instance != null)
        {
            var chapterId = QuestSystem.Instance.GetCurrentChapter().Id;
            var cameraLimit = ResourceManager.GetGameSettings().GetLocationCameraLimit(chapterId);
            CameraController.Instance.SetCameraVisiblePoly(cameraLimit);
        }
    }

    /// <summary>
    /// Runs after Init when the scene starts. Reset(true) must come first, because Locations, the
    /// characters and the storage used below are set up there; the scene-changed subscription is
    /// made only after that first setup. Notifications is created again here, replacing the
    /// instance Reset made.
    /// </summary>
    private void Start()
    {
        Reset(true);

        IapController.CreateInstance();
        SpecialOffers = new SpecialOffersController();
        Locations.LoadLocationAssets();

        SceneLoader.Instance.OnSceneChanged += SceneManager_activeSceneChanged;
        LoadStartCharactersIdles();
        Notifications = new NotificationsController();

        if (OnGameReady != null)
        {
            OnGameReady();
        }

        InitABTesting();

        // Promoted store purchases are processed only when the payment system is a
        // MobileStorePaymentSystem.
        if (IapController.Instance.PaymentSystem is MobileStorePaymentSystem)
        {
            var promoPurchaseProcessor = (IapController.Instance.PaymentSystem as MobileStorePaymentSystem);
            promoPurchaseProcessor.ProcessPromotedPurchases();
        }
    }

    /// <summary>
    /// A sessionsCount of zero marks the very first launch: registration and tutorial events are
    /// sent and firstEntryTime is stamped before the count is raised.
    /// </summary>
    private void UpdateAnlyticsData()
    {
        if (StorageController.Instance.data.analyticsData.analyticsStats.sessionsCount == 0)
        {
            AdjustEventsSender.Registration();
            StorageController.Instance.data.analyticsData.analyticsStats.firstEntryTime = DateTimeUtils.GetCurrentTime();
            CommonEventsSender.Location("training", "opened");
            CommonEventsSender.TutorialSequence("first_loaded_passed");
        }
            

        StorageController.Instance.data.analyticsData.analyticsStats.sessionsCount++;

        // Integer seconds divided by 86400 truncate to whole days, so isFirstDay holds for up to
        // 86399 seconds after the first entry and fails from 86400 on.
        var isFirstDay = (DateTimeUtils.GetCurrentTime() - StorageController.Instance.data.analyticsData.analyticsStats.firstEntryTime) / 86400 < 1;
        // Checked after the increment, so counts 2, 10 and 25 stand for the second, tenth and
        // twenty-fifth launch; the second-launch event is sent only within the first day.
        if (StorageController.Instance.data.analyticsData.analyticsStats.sessionsCount == 2)
        {
            if (isFirstDay)
            {
                TrackerEventSender.Signin2();
                AdjustEventsSender.Signin2();
            }
        }
        if (StorageController.Instance.data.analyticsData.analyticsStats.sessionsCount == 10)
        {
            TrackerEventSender.Signin10();
            AdjustEventsSender.Signin10();
        }
        if (StorageController.Instance.data.analyticsData.analyticsStats.sessionsCount == 25)
        {
            TrackerEventSender.Signin25();
            AdjustEventsSender.Signin25();
        }

        // Whole days since the first entry: 90000 seconds give 1. Days 1, 6 and 29 send the D1, D7
        // and D30 events, each guarded by a stored flag so it goes out at most once, and one
        // launch sends at most one of them.
        var daysDifference = (DateTimeUtils.GetCurrentTime() - StorageController.Instance.data.analyticsData.analyticsStats.firstEntryTime) / 86400;

        if (daysDifference == 1 && !StorageController.Instance.data.analyticsData.analyticsStats.day1Retention)
        {
            StorageController.Instance.data.analyticsData.analyticsStats.day1Retention = true;
            AdjustEventsSender.D1Retention();
        }
        else if (daysDifference == 6 && !StorageController.Instance.data.analyticsData.analyticsStats.day7Retention)
        {
            StorageController.Instance.data.analyticsData.analyticsStats.day7Retention = true;
            AdjustEventsSender.D7Retention();
        }
        else if (daysDifference == 29 && !StorageController.Instance.data.analyticsData.analyticsStats.day30Retention)
        {
            StorageController.Instance.data.analyticsData.analyticsStats.day30Retention = true;
            AdjustEventsSender.D30Retention();
        }

        // Restarts the ten-minute timer, then saves the updated counters.
        RestoreAnalyticsSession();
        StorageController.Instance.SaveAll(false);
    }

    /// <summary>
    /// Called on pause. checkEntryTime collects played seconds, and -1 means the ten-minute event
    /// has already gone out. The time since lastEnterTime is added and the pending timer stopped;
    /// StopCoroutine with a string only stops coroutines started by that name, which is how
    /// RestoreAnalyticsSession starts it.
    /// </summary>
    private void SaveAnalyticsSession()
    {
        if (StorageController.Instance.data.analyticsData.analyticsStats.checkEntryTime != -1)
        {
            StorageController.Instance.data.analyticsData.analyticsStats.lastEntryTime = DateTimeUtils.GetCurrentTime();
            StorageController.Instance.data.analyticsData.analyticsStats.checkEntryTime += DateTimeUtils.GetCurrentTime() - this.lastEnterTime;

            StopCoroutine("TrackTenMinutesTimerEvent");
        }
    }

    /// <summary>
    /// Called at launch and on resume. Once more than 600 seconds are recorded, the ten-minute
    /// event is sent at once and marked with -1. Otherwise a gap of more than 600 seconds since
    /// lastEntryTime restarts the count at zero, and the timer waits for the rest: 420 recorded
    /// seconds leave 180 to wait.
    /// </summary>
    private void RestoreAnalyticsSession()
    {
        if (StorageController.Instance.data.analyticsData.analyticsStats.checkEntryTime != -1)
        {
            if (StorageController.Instance.data.analyticsData.analyticsStats.checkEntryTime > 600)
            {
                TrackerEventSender.TenMinutesSession();
                AdjustEventsSender.TenMinutesSession();

                StorageController.Instance.data.analyticsData.analyticsStats.checkEntryTime = -1;
            }
            else
            {
                if (DateTimeUtils.GetCurrentTime() - StorageController.Instance.data.analyticsData.analyticsStats.lastEntryTime > 600)
                {
                    StorageController.Instance.data.analyticsData.analyticsStats.checkEntryTime = 0;
                }

                StartCoroutine("TrackTenMinutesTimerEvent", (float)(600 - StorageController.Instance.data.analyticsData.analyticsStats.checkEntryTime));
                this.lastEnterTime = DateTimeUtils.GetCurrentTime();
            }
        }
    }

    /// <summary>
    /// After the wait, sends the ten-minute event unless it was already sent, then marks it sent
    /// with -1.
    /// </summary>
    private IEnumerator TrackTenMinutesTimerEvent(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);

        if (StorageController.Instance.data.analyticsData.analyticsStats.checkEntryTime != -1)
        {
            TrackerEventSender.TenMinutesSession();
            AdjustEventsSender.TenMinutesSession();

            StorageController.Instance.data.analyticsData.analyticsStats.checkEntryTime = -1;
        }

        StopCoroutine("TrackTenMinutesTimerEvent");
    }

    /// <summary>
    /// Marks the quest complete and makes every quest named in QuestsOnFinish available; names that
    /// match no quest are skipped.
    /// </summary>
    private void SetCompeteQuest(Quest quest)
    {
        if (ResourceManager.GetGeneralSettings().DebugMode)
        {
            Debug.LogFormat("Update quest {0}", quest.Id);
        }

        quest.Status = Quest.State.Complete;
        foreach (var onFinish in quest.QuestsOnFinish)
        {
            var onFinishQuest = QuestSystem.Instance.GetQuestByName(onFinish);
            if (onFinishQuest != null)
            {
                onFinishQuest.Status = Quest.State.Available;
            }
        }
    }

    /// <summary>
    /// Ids already handled in the current RepairParentQuest walk, so an ancestor shared by two
    /// quests is completed only once.
    /// </summary>
    private List<string> _repairedQuests;

    /// <summary>
    /// Depth-first walk over required quests. Each one not yet visited is completed and its
    /// Additional match-3 level set to one past MaxLevel, so MaxLevel 10 gives 11. The walk goes
    /// deeper only through parents from the same day as the quest whose requirements are being
    /// walked, so earlier days are left as they are.
    /// </summary>
    private void RepairParentQuest(Quest avialableQuest)
    {
        foreach (var parentQuest in avialableQuest.RequiredQuestsList)
        {
            if (!_repairedQuests.Contains(parentQuest.Id))
            {
                _repairedQuests.Add(parentQuest.Id);
                parentQuest.Status = Quest.State.Complete;
                GetMatch3Data(parentQuest.Id, Match3Engine.Match3Type.Additional).l = parentQuest.MaxLevel + 1;
                if (parentQuest.AnimalAreaPack.ParentDay == avialableQuest.AnimalAreaPack.ParentDay)
                {
                    RepairParentQuest(parentQuest);
                }
            }
        }
    }

    /// <summary>
    /// For each quest available in the current day, starts a fresh visited list and completes that
    /// quest's ancestors within the day. The collected ids are logged only in debug mode.
    /// </summary>
    private void RepairParentQuestsInCurrentDay()
    {
        var sb = new StringBuilder();
        sb.Append("Repaire avialebleQuests ");
        var avialebleQuests = QuestSystem.Instance.GetCurrentChapter().GetCurrentDay().GetAvailableQuests();
        foreach (var avialableQuest in avialebleQuests)
        {
            sb.Append(avialableQuest.Id);
            _repairedQuests = new List<string>();
            RepairParentQuest(avialableQuest);
        }
        if (ResourceManager.GetGeneralSettings().DebugMode)
        {
            Debug.Log(sb.ToString());
        }
        _repairedQuests.Clear();
    }

    /// <summary>
    /// Brings saved quest, building, shop and training state into line with the current chapter and
    /// day, and is skipped while a scripted action runs. Any exception is logged wrapped in a new
    /// one; changes made before it stay, and the final save happens only if every step finishes.
    /// </summary>
    private void RepairSave()
    {
        if (ActionManager.HasInstance && ActionManager.Instance.IsRunning)
        {
            return;
        }

        try
        {
            var currentLocation = QuestSystem.Instance.GetCurrentChapter().LocationIndex;
            var currentDay = QuestSystem.Instance.GetCurrentChapter().GetCurrentDay().Id;
            // Only available quests with a known day and chapter count. Those in an earlier
            // location, or an earlier day of the current location, are completed; one in the
            // current day triggers the ancestor repair for all of that day's available quests.
            foreach (var questData in QuestSystem.Instance.AllQuests)
            {
                var quest = questData.Value;
                if (quest.Status != Quest.State.Available)
                {
                    continue;
                }
                if (quest.AnimalAreaPack.ParentDay == null)
                {
                    continue;
                }
                if (quest.AnimalAreaPack.ParentDay.ParentChapter == null)
                {
                    continue;
                }
                if (quest.AnimalAreaPack.ParentDay.ParentChapter.LocationIndex < currentLocation)
                {
                    SetCompeteQuest(quest);
                }

                if (quest.AnimalAreaPack.ParentDay.ParentChapter.LocationIndex == currentLocation)
                {
                    var dayId = quest.AnimalAreaPack.ParentDay.Id;
                    if (dayId < currentDay)
                    {
                        SetCompeteQuest(quest);
                    }
                    else if (dayId == currentDay)
                    {
                        RepairParentQuestsInCurrentDay();
                    }
                }
            }

            // Second pass over the quest database. For each quest now complete, its buildings are
            // set to the state that quest leaves them in and its shop and training unlocks are
            // retried; quests unknown to QuestSystem only log a warning.
            var questsDatabase = AssetBundlesLoader.Instance.GetQuestsDatabase(null, "QuestsDatabase");
            foreach (var questInfo in questsDatabase.quests)
            {
                var q = QuestSystem.Instance.GetQuestByName(questInfo.id);

                if (q == null)
                {
                    Debug.LogWarning(" quest == NULL");
                    continue;
                }

                if (q.Status != Quest.State.Complete)
                {
                    continue;
                }

                for (int i = 0; i < questInfo.buildings.Count; i++)
                {
                    var buildingInfo = questInfo.buildings[i];
                    var building = Locations.GetBuildingByName(buildingInfo.name);
                    if (building == null)
                    {
                        Debug.Log(questInfo.id + " " + buildingInfo.name);
                        continue;
                    }

                    // A non-empty progressSkin is applied and built, except on customizable
                    // buildings, on ones for which InBuilding returns true, and on ones already
                    // showing that skin.
                    if (!string.IsNullOrEmpty(buildingInfo.progressSkin))
                    {
                        if (building.IsCustomizable())
                        {
                            continue;
                        }

                        if (building.InBuilding())
                        {
                            continue;
                        }

                        if (buildingInfo.progressSkin == building.CurrentSkin)
                        {
                            continue;
                        }

                        building.CurrentSkin = buildingInfo.progressSkin;
                        building.Build();
                    }
                    else
                    {
                        // An empty progressSkin turns a non-customizable building customizable
                        // with its default customize skin; buildings already customizable are left
                        // alone.
                        if (building.IsCustomizable())
                        {
                            continue;
                        }

                        if (ResourceManager.GetGeneralSettings().DebugMode)
                        {
                            Debug.LogFormat("Update building {0}", building.buildingName);
                        }
                        building.CurrentSkin = string.Empty;
                        building.MakeCustomizeable();
                        building.ChangeCustomizeSkin(building.GetDefaultCustomizeSkin().Name, BuildingTransitionType.MakeCustomizable);
                    }
                }

                ShopController.Instance.TryUnlockShop(q.Id);
                TrainingController.Instance.TryUnlockTraining(q.Id);
            }

            // The upgrade FUE is offered only if it was never watched and at least one built
            // business item has more than one level.
            if (!BuildManager.upgradeFUEWatched)
            {
                if (BuildManager.items.Find(x => (x.maxLvl > 1 && x.state == Business.BusinessItem.State.Built)) != null)
                {
                    BuildManager.TryShowUpgradeFUE();
                }
            }

            ShopController.Instance.RepairItems();
            ShopController.Instance.TryShowShopFue();
            SharingManager.Instance.TryShowFue();
            TrainingController.Instance.TryShowFUE();
            StorageController.Instance.SaveAll(false);
        }
        catch (Exception ex)
        {
            Debug.LogException(new Exception("Error in repaire save", ex));
        }
    }

    /// <summary>
    /// Lets every character AI load its start-of-game actions; characters without an AI are
    /// skipped.
    /// </summary>
    private void LoadStartCharactersIdles()
    {
        if (_characters.Count == 0)
        {
            return;
        }

        foreach (var kvpair in _characters)
        {
            if (kvpair.Value.CharacterAI != null)
            {
                kvpair.Value.CharacterAI.LoadStartGameActions();
            }
        }
    }

    /// <summary>
    /// Records a successful login that happens after Reset, so EverLoginToFacebook is still set.
    /// </summary>
    private void OnFbLogin(bool succes)
    {
        if (succes)
        {
            StorageController.Instance.Progress.EverLoginToFacebook = true;
        }
    }

    /// <summary>
    /// Shows or hides the location root and pauses character AI while it is hidden; the
    /// LocationAssetManager is found once and cached.
    /// </summary>
    private void EnableLocation(bool flag)
    {
        if (_locationAssetManager == null)
        {
            _locationAssetManager = FindObjectOfType<LocationAssetManager>();
        }

        _locationAssetManager.gameObject.SetActive(flag);

        foreach (var kvpair in _characters)
        {
            if (kvpair.Value != null)
            {
                if (kvpair.Value.CharacterAI != null)
                {
                    kvpair.Value.CharacterAI.Pause(!flag);
                }
            }
        }
    }

    /// <summary>
    /// Receives the previous and the new scene name from SceneLoader. A pending soft reset is
    /// carried out first, so the rest of the handler sees the rebuilt state. Entering CityMajor
    /// turns camera, actions, multitouch and location back on, loads location assets, clears
    /// selected boosters, refreshes the UI and completes the quest that was played; entering
    /// Match3Scene switches camera, actions and location off. The UI camera and the match-3
    /// background follow the new scene last.
    /// </summary>
    private void SceneManager_activeSceneChanged(string arg0, string arg1)
    {
        if (LogManager.HasInstance)
        {
            LogManager.Instance.Flush();
        }

        if (_softReset)
        {
            Reset();
            _softReset = false;
            EventHelper.SafeCall(OnSoftReset);
            StorageController.Instance.WaitForReapply = false;
            StorageController.Instance.SaveAll(false);
        }

        if (arg1 == SceneNames.CityMajor)
        {
            CameraController.Instance.Enable();
            ActionManager.Instance.Pause(false);
            Input.multiTouchEnabled = true;
            EnableLocation(true);
            Locations.LoadLocationAssets();
            LimitSceneCamera();

            if (StorageController.Instance.isReady)
            {
                StorageController.Instance.WaitForReapply = false;
            }

            ClearSelectedBoosters();

            // The callback runs once and is then dropped, so a later garden load will not run it
            // again.
            if (OnGardenLoaded != null)
            {
                OnGardenLoaded();
                OnGardenLoaded = null;
            }

            UIGameWindow uiGameWindow = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
            if (uiGameWindow != null)
            {
                uiGameWindow.UpdateMatch3Button();
                // Back from a level: the bottom elements that its task window hid.
                if (arg0 == SceneNames.Match3Scene)
                {
                    uiGameWindow.ShowBottomElements();
                }
            }

            CameraController cameraController = CameraController.Instance;

            if (cameraController != null && _mainCharacter != null)
            {
                cameraController.MoveCameraByTargetPosition(_mainCharacter.transform.position, cameraController.defaultLerpValue);
            }

            CompleteLoading();

            if (SpecialOffers != null)
            {
                SpecialOffers.UpdateSpecialOfferNotificationOnDefaultLocation();
            }

            // When the test helper exists, a test-played level completes no quest, and the test
            // flag is cleared here either way.
            if (TestFunctionality.HasInstance)
            {
                if (!TestFunctionality.Instance.isUseTestPlayLevel)
                {
                    TryCompleteQuest();
                }
                TestFunctionality.Instance.isUseTestPlayLevel = false;
            }
            else
            {
                TryCompleteQuest();
            }

        }

        // On returning from a level with a winning streak above zero, a tooltip is shown and the
        // level-completed reminders are queued to run when the game window's animations finish.
        if (StorageController.Instance.Progress.WinningStreak > 0
            && arg0 == SceneNames.Match3Scene && arg1 == SceneNames.CityMajor)
        {
            TooltipsController.Instance.ShowTooltip();

            try
            {
                UIGameWindow.OnAnimationsCompleted += CheckForLevelCompletedReminders;
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
            }
        }

        if (arg1 == SceneNames.Match3Scene)
        {
            CameraController.Instance.Disable();
            ActionManager.Instance.Pause(true);
            EnableLocation(false);
        }

        if (arg1 == SceneNames.CityMajor)
        {
            UIMainController.Instance.SetUICameraForGarden();
            SceneLoader.Instance.match3Background.SetActive(false);
        }
        else if (arg1 == SceneNames.Match3Scene)
        {
            UIMainController.Instance.SetUICameraForMatch3();
            SceneLoader.Instance.match3Background.SetActive(true);
        }
    }

    #region Match3Levels
    /// <summary>
    /// Persists the started flag that Reset checks on the next load, and clears the UI notification
    /// objects.
    /// </summary>
    public void Match3LevelStarted(bool started)
    {
        StorageController.Instance.Progress.Match3LevelStarted = started;
        UINotificationController.ClearNotificationObjects();
    }

    public bool IsMatch3LevelWasStarted()
    {
        return StorageController.Instance.Progress.Match3LevelStarted;
    }

    /// <summary>
    /// Leaves a level with no heart charged here: hides the HUD, resumes actions, clears the
    /// started flag and saves before loading the garden.
    /// </summary>
    public void QuitMatch3Level()
    {
        HUDController.HideHUD();

        ActionManager.Instance.Pause(false);
        Match3LevelStarted(false);
        StorageController.Instance.SaveAll(true);
        SceneLoader.Instance.LoadGarden();
    }

    /// <summary>
    /// Both reminder checks sit in one try, so an exception in the first skips the second and is
    /// only logged.
    /// </summary>
    public void CheckForLevelCompletedReminders()
    {
        try
        {
            FacebookActions.CheckForInviteFriendsByLevelCompleted();
            FacebookActions.TryOpenFacebookReminder();
        }
        catch (Exception ex)
        {
            Debug.LogException(ex);
        }
    }

    /// <summary>
    /// Advances the heart and infinite-lives timers every frame.
    /// </summary>
    private void Update()
    {
        UpdateGame();        
    }

    #endregion

    #region ABTesting

    /// <summary>  Загружает все группы тестирования с сервера
    /// и выбирает для игрока случайную из списка  </summary>
    private void InitABTesting()
    {
        // Keeps the stored group while the server still lists it; otherwise picks one at random,
        // since Random.Range with integers excludes the upper bound and so covers every index.
        // With server groups [g1, g2] and a stored g3, either g1 or g2 is chosen; an empty server
        // list clears the stored group.
        var abData = StorageController.Instance.data.abData;

        var ABTestGroups = GameServer.Instance.GetABTestGroupIds();

        var groupId = this.GetABTestGroupId();

        if (ABTestGroups.Count > 0)
        {
            if (!ABTestGroups.Contains(groupId))
            {
                groupId = ABTestGroups[UnityEngine.Random.Range(0, ABTestGroups.Count)];
                abData.groupId = groupId;
            }
        }
        else
        {
            abData.groupId = string.Empty;
        }
    }

    public string GetABTestGroupId()
    {
        return StorageController.Instance.data.abData.groupId;
    }
    #endregion

    #region User Input

    /// <summary>
    /// Returns the live list, so changes made by the caller change this controller's data.
    /// </summary>
    public List<UserData.UserInput> GetUserInputDict()
    {
        return _userInput;
    }

    public void SetUserInputDict(List<UserData.UserInput> value)
    {
        _userInput = value;
        EventHelper.SafeCall(OnUserInputChange);
    }

    public string GetUserInput(string key)
    {
        return _userInput.Find(x => x.key.Equals(key)).name;
    }

    /// <summary>
    /// An empty key is ignored. An existing key has its name replaced by reading the entry,
    /// changing it and writing it back at the same index; a new key is appended and triggers a full
    /// save, while updates are not saved. Neither path raises OnUserInputChange.
    /// </summary>
    public void SetUserInput(string key, string value)
    {
        if (key == string.Empty)
        {
            return;
        }

        int index = _userInput.FindIndex(x => x.key.Equals(key));

        if (index != -1)
        {
            UserData.UserInput _tempUserImput = _userInput[index];
            _tempUserImput.name = value;
            _userInput[index] = _tempUserImput;
        }
        else
        {
            _userInput.Add(new UserData.UserInput()
            {
                key = key,
                name = value
            });

            StorageController.Instance.SaveAll();
        }
    }

    #endregion

    #region Storage

    public event Action OnNeedGetUserProgress;

    public void ResetAbsenceTime()
    {
        AbsenceTimeInMinutes = 0;
    }

    /// <summary>
    /// Reads all storage and then raises ProgressLoaded; Reset calls this before building any
    /// system from progress.
    /// </summary>
    public void GetUserProgress()
    {
        StorageController.Instance.ReadAll();
        InvokeProgressLoaded(new GameEventArgs());
    }

    #endregion

    #region Methods
    /// <summary>
    /// Records a won level for the quest and match-3 type that LevelLoadController last loaded: a
    /// stored level of 3 becomes 4, the global completed count rises and is posted to the
    /// leaderboard, rewards are credited without saving, a newly unlocked booster may be granted,
    /// the winning streak grows and the losing streak resets. Test-played levels change nothing.
    /// </summary>
    public void CompleteMatch3Level(List<Match3Level.LevelReward> rewards)
    {
        if (TestFunctionality.HasInstance && TestFunctionality.Instance.isUseTestPlayLevel)
        {
            return;
        }

        var match3data = GetMatch3Data(global::Match3Engine.LevelLoadController.QuestId, global::Match3Engine.LevelLoadController.Match3Type);
        match3data.l++;

        StorageController.Instance.Progress.AllCompletedM3Levels++;

        if (ResourceManager.GetGeneralSettings().DebugMode)
        {
            Debug.LogFormat("CompleteMatch3Level {0} {1} {2}", global::Match3Engine.LevelLoadController.QuestId, match3data.key, match3data.l);
        }

        SocialServices.PostLevelToLeaderBoard(StorageController.Instance.Progress.AllCompletedM3Levels);

        for (int i = 0; i < rewards.Count; ++i)
        {
            AddCurrency(rewards[i].count, rewards[i].type, true);
            var product = AnalyticsConstants.GetProductByCurrency(rewards[i].type);
        }
        AddBoostersReward();
        StorageController.Instance.Progress.WinningStreak++;
        StorageController.Instance.Progress.LosingStreak = 0;

        FUE.TryScheduleNewFUE();
    }

    /// <summary>
    /// Completes the quest whose level was last loaded, as long as LevelLoadController still names
    /// one and the quest exists.
    /// </summary>
    public void TryCompleteQuest()
    {
        var questKey = Match3Engine.LevelLoadController.QuestId;
        if (!string.IsNullOrEmpty(questKey))
        {
            var quest = QuestSystem.Instance.GetQuestByName(questKey);
            if (quest != null)
            {
                quest.CompleteAfterMatch3();
            }
        }
    }

    /// <summary>
    /// On pause, the session time and all progress are saved and local notifications are scheduled;
    /// on resume, the ten-minute timer restarts, the return bonus is checked against the last
    /// session time and pending local notifications are cancelled.
    /// </summary>
    private void OnApplicationPause(bool pauseStatus)
    {
        // Sometimes it is called while StorageController is not initialized
        if (!StorageController.HasInstance || StorageController.Instance.data == null)
        {
            return;
        }

        if (pauseStatus)
        {
            SaveAnalyticsSession();

            StorageController.Instance.SaveAll(true);
            Notifications.ScheduleAllLocalNotifications();
        }
        else
        {
            RestoreAnalyticsSession();
            CheckForReturnBonus();
            Notifications.CancelAllLocalNotifications();
        }
    }

    /// <summary>
    /// Saves and schedules notifications like a pause, without touching the analytics session.
    /// </summary>
    public void OnApplicationQuit()
    {
        StorageController.Instance.SaveAll(true);
        Notifications.ScheduleAllLocalNotifications();
    }

    public bool IsProgressLoaded()
    {
        return StorageController.Instance.isReady;
    }

    /// <summary>
    /// Grants coins only the first time; GiveFBGift is set before crediting, so later calls return
    /// false.
    /// </summary>
    public bool TryAddRewardFBCoins(int amount)
    {
        if (StorageController.Instance.Progress.GiveFBGift != true)
        {
            StorageController.Instance.Progress.GiveFBGift = true;
            AddCoins(amount);
            return true;
        }
        return false;
    }

    public void AddRewardCoins(int amount)
    {
        AddCoins(amount);
    }

    public void AddRewardCurrency(int amount, SoftCurrencyType type)
    {
        AddCurrency(amount, type, false);
    }

    /// <summary>
    /// Negative amounts and amounts above the balance are refused: with 100 coins, 150 returns
    /// false and 100 leaves 0. Spending goes through AddCoins, which saves.
    /// </summary>
    public bool TrySpendCoins(int amount)
    {
        if (amount >= 0 && amount <= GetCoins())
        {
            AddCoins(-amount);
            return true;
        }
        else
        {
            return false;
        }
    }
    #endregion

    #region Method1

    public int GetHearts()
    {
        return StorageController.Instance.Progress.Hearts;
    }

    public int GetStars()
    {
        return GetCurrency(SoftCurrencyType.Stars);
    }

    public int GetCurrency(SoftCurrencyType type)
    {
        return StorageController.Instance.Progress.GetCurrency(type);
    }

    public int GetCoins()
    {
        return GetCurrency(SoftCurrencyType.Coins);
    }

    [System.Obsolete("Method1 is deprecated, please use key and type")]
    public int GetMatch3Level()
    {
        return StorageController.Instance.Progress.Match3Level;
    }

    public int GetAllCompletedM3Level()
    {
        return StorageController.Instance.Progress.AllCompletedM3Levels;
    }

    /// <summary>
    /// Returns the quest's MaxLevel, or logs an error and returns 0 when no quest has that key.
    /// </summary>
    public int GetMaxMatch3Level(string key, Match3Engine.Match3Type type)
    {
        var quest = QuestSystem.Instance.GetQuestByName(key);
        if (quest != null)
        {
            return quest.MaxLevel;
        }
        Debug.LogError("Not Found max Match3 level questId:" + key);
        return 0;
    }

    public int GetMatch3Level(string key, Match3Engine.Match3Type type)
    {
        var data = GetMatch3Data(key, type);
        return data.l;
    }

    /// <summary>
    /// Starts from the last played quest key and its stored level. If no quest matches that key, or
    /// its stored level has reached MaxLevel, the first available quest in AllQuests order is
    /// returned at level 1; MaxLevel 10 with stored level 10 moves on. With no available quest, an
    /// error is logged and the stored key and number come back unchanged.
    /// </summary>
    public KeyValuePair<string, int> GetNextLevel(Match3Engine.Match3Type type)
    {
        int nextLevelNubmer = 1;
        var nextLevelKey = StorageController.Instance.Progress.Match3Key;
        Quest lastPlayedQuest = null;
        if (!String.IsNullOrEmpty(nextLevelKey))
        {
            lastPlayedQuest = QuestSystem.Instance.GetQuestByName(nextLevelKey);
            nextLevelNubmer = GetMatch3Level(nextLevelKey, type);
        }

        if (lastPlayedQuest == null || nextLevelNubmer >= lastPlayedQuest.MaxLevel)
        {
            var quest = QuestSystem.Instance.AllQuests.Values.FirstOrDefault(x => x.Status == Quest.State.Available);
            if (quest != null)
            {
                return new KeyValuePair<string, int>(quest.Id, 1);
            }
            else
            {
                Debug.LogError("NOT FOUND NEXT AVAILABLE QUEST");
            }
        }
        return new KeyValuePair<string, int>(nextLevelKey, nextLevelNubmer);
    }

    public AdditionalMatch3Data GetMatch3Data(string key, Match3Engine.Match3Type type)
    {
        return StorageController.Instance.Progress.GetMatch3Data(key, type);
    }

    /// <summary>
    /// Charges a heart only when one is left and infinite lives are off; a charge also breaks the
    /// winning streak and lengthens the losing streak.
    /// </summary>
    public bool TrySubstractHeart()
    {
        if (StorageController.Instance.Progress.Hearts > 0 && !IsInfiniteLives)
        {
            RemoveOneHeart();
            StorageController.Instance.Progress.WinningStreak = 0;
            StorageController.Instance.Progress.LosingStreak++;
            return true;
        }
        return false;
    }

    public void UpdateCurrencyChanged()
    {
        EventHelper.SafeCall(OnUpdateCurrencyChanged);
    }

    public bool HasCurrencyAmount(int count, SoftCurrencyType type)
    {
        if (StorageController.Instance.Progress.GetCurrency(type) >= count)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Negative amounts throw; otherwise the amount is removed only when the balance covers it, and
    /// the change is not saved here.
    /// </summary>
    public bool TrySubstractCurrency(int starsToSubstract, SoftCurrencyType type)
    {
        if (starsToSubstract < 0)
        {
            throw new Exception("stars to substract must be greater or equal than zero");
        }

        if (StorageController.Instance.Progress.GetCurrency(type) >= starsToSubstract)
        {
            AddCurrency(-starsToSubstract, type, true);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Negative values throw, and the addition is not saved here, unlike AddRewardCurrency.
    /// </summary>
    public void AddCurrency(int currencyToAdd, SoftCurrencyType type)
    {
        if (currencyToAdd < 0)
        {
            throw new Exception("stars to add must be greater or equal than zero");
        }
        AddCurrency(currencyToAdd, type, true);
    }

    /// <summary>
    /// Negative amounts throw, and so does an unknown area key; the balance check and deduction are
    /// done by the area data.
    /// </summary>
    public bool TrySubstractStarsFromArea(int starsToSubstract, string key)
    {
        if (starsToSubstract < 0)
        {
            throw new Exception("stars to substract must be greater or equal than zero");
        }

        AnimalAreaData areaData;
        if (AnimalAreaController.TryGetData(key, out areaData))
        {
            return areaData.TrySubstractCoins(starsToSubstract);
        }
        else
        {
            throw new Exception("AnimalAreaData not found");
        }
    }

    public int GetWinningStreakValue()
    {
        return StorageController.Instance.Progress.WinningStreak;
    }

    public int GetLosingStreakValue()
    {
        return StorageController.Instance.Progress.LosingStreak;
    }

    #endregion

    #region Infinity Hearts

    public bool IsHeartsLimitReached()
    {
        return StorageController.Instance.Progress.Hearts >= GameSettings.maxHearts;
    }

    /// <summary>
    /// Используется для отображения оставшегося времени перезарядки
    /// </summary>
    /// <returns></returns>
    public int GetHeartRecoveryTimeLeft()
    {
        // Not clamped, so it goes negative once the recovery time passes and before UpdateHearts
        // moves it on.
        return StorageController.Instance.Progress.NextHeartRecoveryTime - DateTimeUtils.GetCurrentTime();
    }

    #endregion

    #region Journal

    public void OnChapterSwitch()
    {
        // Loads the assets of the new chapter's location and applies that chapter's camera limit.
        Locations.LoadLocationAssets(QuestSystem.Instance.GetCurrentChapter().LocationIndex);
        LimitSceneCamera();
    }

    #endregion

    #region Notification
    public void SetJournalNotificationUpdateNeed(bool value)
    {
        if (UINotificationJournalIcon != null)
        {
            UINotificationJournalIcon.IsNeedNotificationUpdate = value;
        }
    }
    #endregion

    #region Booster

    public bool TryBuy3Boosters(BoosterType boosterType, bool fromMatch3 = false,int boosterCount = 3 )
    {
        // Charges the unit price times boosterCount, three by default, and adds the boosters only
        // if coins cover the whole sum: a price of 50 charges 150.
        var price = BoostersSettings.GetBoosterPrice(boosterType);

        bool isBought = TrySpendCoins(price * boosterCount);
        if (isBought)
        {
            AddBooster(boosterType, boosterCount);
            LevelAttempsAnalyticsObject.Instance.OnBuyBooster(price, boosterType, boosterCount);
        }
        return isBought;
    }

    public int GetBoosterCount(BoosterType type)
    {
        return StorageController.Instance.Progress.GetBooster(type);
    }

    public void SelectBooster(BoosterType type)
    {
        // Each type is kept in the selection at most once.
        if (!_selectedBoosters.Contains(type))
        {
            _selectedBoosters.Add(type);
        }
    }

    public void DeselectBooster(BoosterType type)
    {
        _selectedBoosters.Remove(type);
    }

    public bool IsBoosterSelected(BoosterType type)
    {
        return _selectedBoosters.Contains(type);
    }

    public bool IsAnyBoosterSelected()
    {
        return (_selectedBoosters.Count > 0);
    }

    /// <summary>
    /// Внимание! Этот метод учитывает, что у игрока уже есть какие-либо бусты.
    /// Если у игрока нет еще бустов, то при запуске МатчТри уровня их всегда берем только из матч3.
    /// </summary>
    public bool IsBoosterLocked(BoosterType type)
    {
        // Test-played levels never lock boosters.
        if (TestFunctionality.HasInstance && TestFunctionality.Instance.isUseTestPlayLevel)
        {
            return false;
        }

        // Each minimum-level rule counts either into passedRequierements or into currentLock. No
        // progress record for the rule's type and key, or a stored level at or below the rule's
        // level, adds to passedRequierements; a stored level above it, or the rule's level being
        // the one now loaded, adds to currentLock. Any currentLock unlocks; otherwise at least one
        // counted rule locks, so a booster with no rules is unlocked. With a rule at level 5,
        // stored 5 locks and 6 unlocks.
        int passedRequierements = 0;
        int currentLock = 0;

        var booster = BoostersSettings.boosterItems.Find(x => x.type == type);
        // Boosters missing from the settings always count as locked.
        if (booster == null)
        {
            return true;
        }

        var additionalLevels = StorageController.Instance.Progress.additionalMatch3Levels;

        for (int i = 0; i < booster.minLevels.Count; i++)
        {
            var reachedBoosterLevel = additionalLevels.Find(x => x.t == booster.minLevels[i].match3Type && x.key == booster.minLevels[i].match3TypeKey);
            if (reachedBoosterLevel != null)
            {
                var isCurrentLevel = Match3Engine.LevelLoadController.Match3Type == booster.minLevels[i].match3Type
                                     && Match3Engine.LevelLoadController.LevelNumber == booster.minLevels[i].match3Level 
                                     && Match3Engine.LevelLoadController.QuestId == booster.minLevels[i].match3TypeKey;

                if (isCurrentLevel)
                {
                    currentLock++;
                }
                else if ((reachedBoosterLevel.l) <= booster.minLevels[i].match3Level)
                {
                    passedRequierements++;
                }
                else
                {
                    currentLock++;
                }
            }
            else
            {
                passedRequierements++;
            }
        }

        if (currentLock > 0)
        {
            return false;
        }
        return passedRequierements > 0;
    }

    /// <summary>
    /// Если у игрока уже есть хотя бы один буст
    /// </summary>
    public bool IsAnyBoosterExists()
    {
        return StorageController.Instance.Progress.HasAnyBooster();
    }
    #endregion

    #region Animation

    public void ClearAnimationObjList()
    {
        _animationObjects.Clear();
    }

    /// <summary>
    /// A duplicate is removed and appended again with an error log, so each object appears exactly
    /// once.
    /// </summary>
    public void AddAnimationObject(AnimationObject animationObject)
    {
        if (_animationObjects.Contains(animationObject))
        {
            _animationObjects.Remove(animationObject);
            Debug.LogErrorFormat("This object already present in dictionary _animationObjects. ObjectName: {0}",
                animationObject.ObjectName);
        }
        _animationObjects.Add(animationObject);
    }

    private void RemoveAnimationObject(AnimationObject animationObject)
    {
        if (_animationObjects.Contains(animationObject))
        {
            _animationObjects.Remove(animationObject);
        }
    }

    /// <summary>
    /// Returns null for an empty name, otherwise a new list that may be empty.
    /// </summary>
    public List<AnimationObject> GetAnimationObjectByName(string objName)
    {
        if (string.IsNullOrEmpty(objName))
        {
            return null;
        }

        List<AnimationObject> animationObjects = new List<AnimationObject>();
        foreach (var animationObject in _animationObjects)
        {
            if (animationObject.ObjectName == objName)
            {
                animationObjects.Add(animationObject);
            }
        }
        return animationObjects;
    }

    #endregion

    #region Characters
    /// <summary>
    /// Добавление персонажа в словарь
    /// </summary>
    /// <param name="character"> Ссылка на персонажа </param>
    private void AddCharacter(CharacterSystem.BaseCharacter character)
    {
        // Keyed by the character's own name, so a second character with that name replaces the
        // first in the dictionary without destroying it.
        if (!_characters.ContainsKey(character.characterName))
        {
            _characters.Add(character.characterName, character);
        }
        else
        {
            _characters[character.characterName] = character;
        }
    }

    /// <summary>
    /// Удаление персонажа из словаря
    /// </summary>
    /// <param name="character"> Ссылка на персонажа </param>
    private void RemoveCharacter(CharacterSystem.BaseCharacter character)
    {
        // Also drops the character from the storage cache when storage exists; characters whose
        // name is not registered are ignored.
        if (_characters.ContainsKey(character.characterName))
        {
            _characters.Remove(character.characterName);
            if (StorageController.HasInstance)
            {
                StorageController.Instance.RemoveCharacterFromCache(character);
            }
        }
    }

    /// <summary>
    /// Получение ссылки на гейм объект персонажа из сцены
    /// </summary>
    /// <param name="charName"> Имя префаба </param>
    /// <returns> Ссылка на игровой объект префаба </returns>
    public CharacterSystem.BaseCharacter GetCharacterByName(string charName)
    {
        if (string.IsNullOrEmpty(charName))
        {
            return null;
        }
        return !_characters.ContainsKey(charName) ? null : _characters[charName];
    }

    /// <summary>
    /// Получить список все персонажей
    /// </summary>
    public Dictionary<string, CharacterSystem.BaseCharacter> GetAllCharacters()
    {
        // Returns the live dictionary, not a copy.
        return _characters;
    }

    /// <summary>
    /// Создание игрового объекта элемента NPC
    /// </summary>
    /// <param name="characterPrefabName"> Имя префаба </param>
    /// <param name="position"> Позиция на сцене </param>
    /// <param name="rotation"> Поворот на сцене </param>
    /// <returns> Ссылка на игровой объект персонажа </returns>
    public CharacterSystem.BaseCharacter InstantiateCharacter(string characterPrefabName, Vector3 position, Vector3 rotation)
    {
        // Creates an instance without registering it, so GetCharacterByName will not find it.
        var characterObj = AssetBundlesLoader.Instance.GetResourceAsset<GameObject>("characters",
            "Characters", characterPrefabName, "prefab", true);

        var inst = Instantiate(characterObj);
        inst.name = characterPrefabName;
        inst.transform.position = position;
        inst.transform.rotation = Quaternion.Euler(rotation);
        return inst.GetComponent<CharacterSystem.BaseCharacter>();
    }

    /// <summary>
    /// Создание игрового персонажа и добавление его в допустимые персонажи
    /// </summary>
    /// <param name="characterPrefabName"> Имя префаба </param>
    /// <param name="position"> Позиция на сцене </param>
    /// <param name="rotation"> Поворот на сцене </param>
    /// <param name="idleEnabled"></param>
    public void CreateCharacterInScene(string characterPrefabName, Vector3 position, Vector3 rotation, bool idleEnabled = true)
    {
        CharacterSystem.BaseCharacter character;
        // A character already registered under the prefab name is reused instead of instantiated:
        // movement is reset, it is moved and rotated, its idle starts before the AI is enabled,
        // and it becomes the main character when flagged.
        if (_characters.ContainsKey(characterPrefabName) && _characters[characterPrefabName] != null)
        {
            var characterObj = _characters[characterPrefabName];

            character = characterObj;
            if (character.MovementController != null)
            {
                character.MovementController.ResetMovement();
            }
            character.SetPosition(position);
            character.SetRotation(rotation);

            if (character.CharacterAI != null)
            {
                if (idleEnabled)
                {
                    character.CharacterAI.StartIdle();
                }

                character.CharacterAI.Enable(idleEnabled);

                if (character.CharacterAI.MainCharacter)
                {
                    _mainCharacter = character;
                }
            }

            return;
        }

        // Otherwise the prefab is loaded and instantiated, and the name is logged when the asset
        // lookup returns null. The new character is registered under its own characterName, which
        // need not equal the prefab name.
        var resourceAssetObj = AssetBundlesLoader.Instance.GetResourceAsset<GameObject>("characters", "Characters", characterPrefabName, "prefab", true);

        if (resourceAssetObj == null)
        {
            Debug.Log(characterPrefabName);
        }

        var inst = Instantiate(resourceAssetObj);
        inst.name = characterPrefabName;
        inst.transform.position = position;
        inst.transform.rotation = Quaternion.Euler(rotation);

        character = inst.GetComponent<CharacterSystem.BaseCharacter>();
        if (character)
        {
            if (character.CharacterAI)
            {
                character.CharacterAI.Enable(idleEnabled);
                if (idleEnabled)
                    character.CharacterAI.StartIdle();

                if (character.CharacterAI.MainCharacter)
                {
                    _mainCharacter = character;
                }
            }

            AddCharacter(character);
        }
    }

    /// <summary>
    /// Создание игрового персонажа и добавление его в допустимые персонажи
    /// </summary>
    /// <param name="characterPrefabName"> Имя префаба </param>
    /// <param name="position"> Позиция на сцене </param>
    /// <param name="rotation"> Поворот на сцене </param>
    /// <param name="idleEnabled"></param>
    public void CreateCharacterInScene(string characterPrefabName, string instanceName, Vector3 position, Vector3 rotation, bool idleEnabled = true)
    {
        // Reuse is still looked up by prefab name, while a new instance is renamed to instanceName
        // and registered under it. Neither path starts the idle; the AI is only enabled or
        // disabled.
        CharacterSystem.BaseCharacter character;
        if (_characters.ContainsKey(characterPrefabName) && _characters[characterPrefabName] != null)
        {
            var characterObj = _characters[characterPrefabName];

            character = characterObj;
            if (character.MovementController != null)
            {
                character.MovementController.ResetMovement();
            }
            character.SetPosition(position);
            character.SetRotation(rotation);

            if (character.CharacterAI != null)
            {
                character.CharacterAI.Enable(idleEnabled);

                if (character.CharacterAI.MainCharacter)
                {
                    _mainCharacter = character;
                }
            }

            return;
        }

        var resourceAssetObj = AssetBundlesLoader.Instance.GetResourceAsset<GameObject>("characters", "Characters", characterPrefabName, "prefab", true);

        var inst = Instantiate(resourceAssetObj);
        inst.name = characterPrefabName;
        inst.transform.position = position;
        inst.transform.rotation = Quaternion.Euler(rotation);

        character = inst.GetComponent<CharacterSystem.BaseCharacter>();
        character.CharacterAI.characterName = instanceName;
        character.characterName = instanceName;

        if (character)
        {
            if (character.CharacterAI)
            {
                character.CharacterAI.Enable(idleEnabled);
                if (character.CharacterAI.MainCharacter)
                {
                    _mainCharacter = character;
                }
            }

            AddCharacter(character);
        }
    }

    /// <summary>
    /// Создание игрового персонажа и добавление его в допустимые персонажи
    /// </summary>
    /// <param name="characterPrefabName"> Имя префаба </param>
    /// <param name="position"> Позиция на сцене </param>
    /// <param name="rotation"> Поворот на сцене </param>
    /// <param name="character"> Созданный персонаж </param>
    /// <param name="idleEnabled"></param>
    public void CreateCharacterInScene(string characterPrefabName, Vector3 position, Vector3 rotation, out CharacterSystem.BaseCharacter character, bool idleEnabled = true)
    {
        // Looks the character up by prefab name afterwards, so the result is null if the spawned
        // object registered under a different name or has no character component.
        character = null;
        CreateCharacterInScene(characterPrefabName, position, rotation, idleEnabled);
        character = GetCharacterByName(characterPrefabName);
    }

    /// <summary>
    /// Создание игрового персонажа и добавление его в допустимые персонажи
    /// </summary>
    /// <param name="characterPrefabName"> Имя префаба </param>
    /// <param name="position"> Позиция на сцене </param>
    /// <param name="rotation"> Поворот на сцене </param>
    /// <param name="idleEnabled"></param>
    public void CreateCharacterInScene(string characterPrefabName, string instanceName, Vector3 position, Vector3 rotation, out CharacterSystem.BaseCharacter character, bool idleEnabled = true)
    {
        // Looks the character up by instanceName, the name the overload it calls registers new
        // instances under.
        character = null;
        CreateCharacterInScene(characterPrefabName, instanceName, position, rotation, idleEnabled);
        character = GetCharacterByName(instanceName);
    }

    /// <summary>
    /// Удаление персонажа из сцены
    /// </summary>
    /// <param name="characterName"> Имя префаба </param>
    public void RemoveCharacterFromScene(string characterName)
    {
        // Stops movement, unregisters the character and destroys its game object; unknown names do
        // nothing.
        var character = GetCharacterByName(characterName);
        if (character)
        {
            if (character.MovementController)
            {
                character.MovementController.ForceStop();
            }
            RemoveCharacter(character);
            Destroy(character.gameObject);
        }
    }

    /// <summary>
    /// Freezes every registered character: animator off, AI paused, waypoints ignored and movement
    /// reset.
    /// </summary>
    public void DisableCharacters()
    {
        var characters = GetAllCharacters();
        foreach (var kpvChar in characters)
        {
            kpvChar.Value.AnimController.AnimatorActivate(false);
            kpvChar.Value.CharacterAI.Pause(true);
            kpvChar.Value.MovementController.SetIgnoreWaypoints(true);
            kpvChar.Value.MovementController.ResetMovement();
        }
    }

    /// <summary>
    /// Turns every animator back on, but resumes AI and waypoints only while no scripted action is
    /// running.
    /// </summary>
    public void EnableCharacters()
    {
        var characters = GetAllCharacters();
        foreach (var kpvChar in characters)
        {
            kpvChar.Value.AnimController.AnimatorActivate(true);
            if (!ActionManager.Instance.IsRunning)
            {
                kpvChar.Value.CharacterAI.Pause(false);
                kpvChar.Value.MovementController.SetIgnoreWaypoints(false);
            }
        }
    }

    /// <summary>
    /// Instantiates a copy of the navigation points prefab at the prefab's own position.
    /// </summary>
    public void LoadNavigationPointsToScene()
    {
        var navPointsArray = ResourceManager.GetNavigationPoints();
        var inst = Instantiate(navPointsArray);
        inst.transform.position = navPointsArray.transform.position;

    }

    #endregion

    /// <summary>
    /// Returns the time when hearts will be full, not just the next heart: the next recovery time
    /// plus one recovery period for each further missing heart. With 5 max hearts, 2 hearts,
    /// 1800-second recovery and the next recovery at T, the result is T + 3600.
    /// </summary>
    public bool IsWaitingForNextHeart(out int scheduledFillingTime)
    {
        if (!StorageController.Instance.Progress.WaitingForNextHeart)
        {
            scheduledFillingTime = 0;
            return false;
        }

        scheduledFillingTime = StorageController.Instance.Progress.NextHeartRecoveryTime;
        scheduledFillingTime += GameSettings.heartRecoveryTime * (GameSettings.maxHearts - StorageController.Instance.Progress.Hearts - 1);

        return true;
    }

    #region Update Methods

    private void UpdateGame()
    {
        // Skipped until storage has loaded progress.
        if (StorageController.Instance.Progress != null)
        {
            UpdateInfinityLives();
            UpdateHearts();
        }
    }

    private void UpdateTimedOffers()
    {
        if (SpecialOffers != null)
        {
            SpecialOffers.UpdateTimedOffers();
        }
    }

    /// <summary>
    /// Catches up on every heart due since the last frame. With 2 of 5 hearts, 1800-second
    /// recovery, next recovery at 1000 and now 5000: hearts go to 3 with next 2800, to 4 with next
    /// 4600, then to 5; the recursive call then finds the limit reached and stops waiting. The
    /// recovery time is clamped first so it cannot sit more than twelve hours ahead.
    /// </summary>
    private void UpdateHearts()
    {
        if (StorageController.Instance.Progress.WaitingForNextHeart)
        {
            ClampHeartTime();
            if (StorageController.Instance.Progress.NextHeartRecoveryTime < DateTimeUtils.GetCurrentTime())
            {
                AddHearts(1);
                if (!IsHeartsLimitReached())
                {
                    StorageController.Instance.Progress.NextHeartRecoveryTime += GameSettings.heartRecoveryTime;
                    UpdateHearts();
                }
            }

            if (IsHeartsLimitReached())
            {
                StorageController.Instance.Progress.WaitingForNextHeart = false;
            }
        }
        else if (!IsHeartsLimitReached())
        {
            // Below the limit with no timer running: the next heart is due one recovery period
            // from now.
            StorageController.Instance.Progress.WaitingForNextHeart = true;
            StorageController.Instance.Progress.NextHeartRecoveryTime = DateTimeUtils.GetCurrentTime() + GameSettings.heartRecoveryTime;
        }

    }

    /// <summary>
    /// Sets the flag from the stored finish time every frame; the setter fires its event only on
    /// transitions.
    /// </summary>
    private void UpdateInfinityLives()
    {
        var timestamp = DateTimeUtils.GetCurrentTime();
        if (timestamp > StorageController.Instance.Progress.InfinityLivesFinishTime)
        {
            IsInfiniteLives = false;
        }
        else
        {
            IsInfiniteLives = true;
        }
    }

    #endregion

    /// <summary>
    /// Keeps the next recovery no more than 43200 seconds, twelve hours, ahead of now.
    /// </summary>
    protected void ClampHeartTime()
    {
        if (StorageController.Instance.Progress.NextHeartRecoveryTime > DateTimeUtils.GetCurrentTime() + 43200)
        {
            StorageController.Instance.Progress.NextHeartRecoveryTime = DateTimeUtils.GetCurrentTime() + 43200;
        }
    }

    #region Heart Methods

    /// <summary>
    /// At zero hearts nothing changes and no event fires; the new count is not saved here.
    /// </summary>
    public void RemoveOneHeart()
    {
        if (StorageController.Instance.Progress.Hearts > 0)
        {
            ValueChangedArgs<int> args = new ValueChangedArgs<int>();
            args.Old = StorageController.Instance.Progress.Hearts;
            StorageController.Instance.Progress.Hearts--;
            args.New = StorageController.Instance.Progress.Hearts;
            InvokeHeartsChanged(args);

            if (OnLoseLife != null)
            {
                OnLoseLife.Invoke();
            }
        }
    }

    /// <summary>
    /// Asks AddHearts for the shortfall to GameSettings.maxHearts; AddHearts itself caps the total
    /// at 5.
    /// </summary>
    public void RefillHearts()
    {
        int hearts = StorageController.Instance.Progress.Hearts;
        if (hearts < GameSettings.maxHearts)
        {
            int add = GameSettings.maxHearts - hearts;
            AddHearts(add);
        }
    }

    /// <summary>
    /// Caps the total at 5: with 3 hearts, adding 4 becomes 2, and a capped amount below 1 does
    /// nothing. The new count is saved at once and HeartsChanged is raised with the old and new
    /// values.
    /// </summary>
    public void AddHearts(int addValue)
    {
        if (StorageController.Instance.Progress.Hearts + addValue > 5)
        {
            addValue = 5 - StorageController.Instance.Progress.Hearts;
        }

        if (addValue < 1)
        {
            return;
        }

        ValueChangedArgs<int> args = new ValueChangedArgs<int>();
        args.Old = StorageController.Instance.Progress.Hearts;
        StorageController.Instance.Progress.Hearts += addValue;

        StorageController.Instance.SaveAll();

        args.New = StorageController.Instance.Progress.Hearts;

        InvokeHeartsChanged(args);
    }

    #endregion

    #region Currency

    private void AddCoins(int addValue, bool ignoreSave = false)
    {
        AddCurrency(addValue, SoftCurrencyType.Coins, ignoreSave);
    }

    private void AddStars(int addValue, bool ignoreSave = false)
    {
        AddCurrency(addValue, SoftCurrencyType.Stars, ignoreSave);
    }

    /// <summary>
    /// Every currency change passes through here: the old balance is captured, the delta applied
    /// (negative to spend), progress saved unless ignoreSave is true, and OnCurrencyChanged raised
    /// with the old and new values. CoinsChanged and StarsChanged are not raised here.
    /// </summary>
    private void AddCurrency(int addValue, SoftCurrencyType type, bool ignoreSave)
    {
        ValueChangedArgs<int> args = new ValueChangedArgs<int>();
        args.Old = StorageController.Instance.Progress.GetCurrency(type);
        StorageController.Instance.Progress.AddCurrency(addValue, type);
        if (!ignoreSave)
        {
            StorageController.Instance.SaveAll();
        }
        args.New = StorageController.Instance.Progress.GetCurrency(type);
        InvokeCurrencyChanged(type, args);
    }

    #endregion

    #region Boosters

    /// <summary>
    /// Asks the settings whether the level after the one just won unlocks a new booster, so winning
    /// level 4 checks level 5. If it does and the FUE data does not yet mark that booster unlocked,
    /// one booster is granted and its unlock FUE is scheduled.
    /// </summary>
    private void AddBoostersReward()
    {
        BoosterType type;
        var unlock = BoostersSettings.IsNewBoosterUnlocked(global::Match3Engine.LevelLoadController.LevelNumber + 1, global::Match3Engine.LevelLoadController.Match3Type, global::Match3Engine.LevelLoadController.QuestId, out type);
        if (unlock)
        {
            if (!StorageController.Instance.data.fueData.IsBoosterUnlocked(type))
            {
                AddBooster(type, 1);
                FUE.ScheduleFUE(FUE.GetUnlockBoosterFUEKey(type));
            }
        }
    }

    #endregion

    #region Rewards

    /// <summary>
    /// Converts the seconds since the last session to days and walks rewardDays in list order,
    /// opening the popup for the first entry the absence exceeds and then stopping. With rewardDays
    /// [7, 3, 1] and 4.5 days away, 3 is chosen; with [1, 3, 7], 1 would be, so the list order
    /// decides the reward.
    /// </summary>
    private void CheckForReturnBonus()
    {
        int diff = DateTimeUtils.GetCurrentTime() - StorageController.Instance.GetLastSessionTime(); ;
        double diffInDays;

        diffInDays = new TimeSpan(0, 0, diff).TotalDays;

        foreach (var rewardDay in GameSettings.rewardDays)
        {
            if (diffInDays > rewardDay)
            {
                AddReturnBonus(rewardDay);
                break;
            }
        }
    }

    private void AddReturnBonus(int rewardDay)
    {
        // Hands the matched reward day to the missing-for-days popup before opening it.
        UIMissingForNDaysPopup popup = UIMainController.Instance.GetWindow<UIMissingForNDaysPopup>("MissingForNDaysPopup");
        popup.rewardDay = rewardDay;
        popup.OpenWindow();
    }

    #endregion

    #region FUE
    private void InitSchedulableFUEs()
    {
    }
    #endregion

    #region Events
    private void InvokeProgressLoaded(GameEventArgs args)
    {
        if (ProgressLoaded != null)
        {
            ProgressLoaded(args);
        }
    }

    private void InvokeHeartsChanged(ValueChangedArgs<int> args)
    {
        if (HeartsChanged != null)
        {
            HeartsChanged(args);
        }
    }

    private void InvokeCoinsChanged(ValueChangedArgs<int> args)
    {
        if (CoinsChanged != null)
        {
            CoinsChanged(args);
        }
    }

    private void InvokeStarsChanged(ValueChangedArgs<int> args)
    {
        if (StarsChanged != null)
        {
            StarsChanged(args);
        }
    }

    private void InvokeCurrencyChanged(SoftCurrencyType type, ValueChangedArgs<int> args)
    {
        if (OnCurrencyChanged != null)
        {
            OnCurrencyChanged(type, args);
        }
    }

    private void InvokeMathc3LevelChanged(ValueChangedArgs<int> args)
    {
        if (Mathc3LevelChanged != null)
        {
            Mathc3LevelChanged(args);
        }
    }
    #endregion

    #region Getters
    public ProgressData GetProgress()
    {
        return StorageController.Instance.Progress;
    }
    #endregion

    public bool TryBuyBoosters(BoosterType boosterType, int amount, bool fromMatch3 = false)
    {
        // Charges the unit price times amount; on success the boosters are added and analytics
        // receive the unit price, labelled on-level when bought inside match-3 and pre-level
        // otherwise.
        var boosterPrice = BoostersSettings.GetBoosterPrice(boosterType);
        var price = boosterPrice * amount;

        bool isBought = TrySpendCoins(price);
        if (isBought)
        {
            AddBooster(boosterType, amount);
            LevelAttempsAnalyticsObject.Instance.OnBuyBooster(boosterPrice, boosterType, amount);
            if (fromMatch3)
            {
                CommonEventsSender.CoinsSpent(GiftAnaliticsUtils.GetBoosterNameById(boosterType),
                    "match3", "boosters_on_level",
                    boosterPrice);
            }
            else
            {
                CommonEventsSender.CoinsSpent(GiftAnaliticsUtils.GetBoosterNameById(boosterType),
                    "match3", "boosters_pre_level",
                    boosterPrice);
            }
        }
        return isBought;
    }

    public void AddBooster(BoosterType type, int amount)
    {
        // Adds to the stored count without saving or raising any event.
        StorageController.Instance.Progress.AddBooster(type, amount);
    }

    /// <summary>
    /// Spends one booster only when at least one is held, saves at once and records the use for
    /// level-attempt analytics.
    /// </summary>
    public bool UseBooster(BoosterType type)
    {
        bool isBoosterUsed = false;
        if (StorageController.Instance.Progress.GetBooster(type) > 0)
        {
            StorageController.Instance.Progress.AddBooster(type, -1);
            StorageController.Instance.SaveAll(true);
            isBoosterUsed = true;
            var product = AnalyticsConstants.GetProductByBooster(type);
            LevelAttempsAnalyticsObject.Instance.OnUseBooster(type);
        }
        return isBoosterUsed;
    }

    /// <summary>
    /// Boosters chosen for the next level; emptied on every arrival in CityMajor.
    /// </summary>
    private List<BoosterType> _selectedBoosters = new List<BoosterType>();

    public void ClearSelectedBoosters()
    {
        _selectedBoosters.Clear();
    }

    #region Events

    public void OnProductPurchased()
    {

    }

    public void OnLevelComplete()
    {
    }
    #endregion

    #region Obsolete

    /// <summary>
    /// Refreshes the journal icon passing false, where Reset passes true.
    /// </summary>
    public void UpdateJournalIcon()
    {
        if (UINotificationJournalIcon != null)
        {
            UINotificationJournalIcon.UpdateJournalIcon(false);
        }
    }

    #endregion
}
