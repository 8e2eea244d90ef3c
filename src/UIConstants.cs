/// <summary>
/// Holds compile-time names for UI windows and popups, plus a few shared numbers. Because they are
/// const, each value is copied into every caller when that caller is compiled, so changing one here
/// only takes effect after callers are rebuilt. POPUP_FB_LOGIN and FACEBOOK_SIGNIN_POPUP hold the
/// same string, so both name one popup. REFERENCE_PIXELS_PER_UNIT equals the 100 used in
/// UIImageWithAnchor's pixels-per-unit scaling. NOT_INTERACTABLE_ALPHA and QUEUE_OPEN_DELAY are
/// both 0.5, the first as an alpha fraction.
/// </summary>
public class UIConstants
{
	public const int REFERENCE_PIXELS_PER_UNIT = 100;

	public const string WINDOW_UI_ROOT = "UIRoot";

	public const string WINDOW_SCENE_LOADING_SCREEN = "SceneLoadingScreen";

	public const string WINDOW_BUNDLES_LOADING_SCREEN = "BundlesLoadingScreen";

	public const string WINDOW_START_SCREEN = "StartScreen";

	public const string WINDOW_GAME_FUE = "GameFUE";

	public const string WINDOW_GAME_UI = "GameUI";

	public const string WINDOW_MAIN_MENU_PANEL = "MainMenuPanel";

	public const string WINDOW_JOURNAL = "Journal";

	public const string WINDOW_ANIMAL_AREA = "AnimalArea";

	public const string WINDOW_STARTMATCH3 = "Match3StartWindow";

	public const string WINDOW_CHARACTER_DIALOGUE = "CharacterDialogue";

	public const string WINDOW_CUSTOMIZE_BUILDING = "CustomizeBuilding";

	public const string WINDOW_CUSTOMIZE_BUILDING_SHOP = "CustomizeBuildingShop";

	public const string WINDOW_BUILD = "BuildWindow";

	public const string WINDOW_MATCH3_GAME_UI = "Match3Window";

	public const string WINDOW_BUSINESS = "Business";

	public const string WINDOW_TASK_FOR_LEVEL = "TasksForLevel";

	public const string WINDOW_TASK_PANEL = "TaskPanel";

	public const string WINDOW_COMPLETE_LEVEL = "LevelComplete";

	public const string WINDOW_NOT_ENOUGH_KEYS = "NotEnoughKeys";

	public const string WINDOW_OUT_OF_MOVES = "OutOfMoves";

	public const string WINDOW_LIZARD_RUN_AWAY = "LizardRunAway";

	public const string WINDOW_TIME_UP = "TimeUp";

	public const string WINDOW_QUIT_MATCH3 = "QuitMatch3PopUp";

	public const string WINDOW_TRY_LEVEL_AGAIN = "TryLevelAgain";

	public const string WINDOW_BUY_BOOSTER = "BuyBooster";

	public const string WINDOW_SETTINGS = "Settings";

	public const string WINDOW_BOOSTER_UNLOCKED = "BoosterUnlocked";

	public const string WINDOW_FACEBOOK_BACKGROUND = "BackForFb";

	public const string WINDOW_WAIT_BACKGROUND = "WaitBackground";

	public const string WINDOW_NOOB_HELP = "NoobHelp";

	public const string WINDOW_SHARE = "ZooShareWindow";

	public const string WINDOW_MATCH3_SHARE = "Match3ShareWindow";

	public const string POPUP_DEFAULT = "DefaultPopup";

	public const string POPUP_SPEED_UP = "SpeedUpPopup";

	public const string POPUP_BANK = "BankPopup";

	public const string POPUP_USER_INPUT = "UserInput";

	public const string POPUP_LIVES = "LivesPopup";

	public const string POPUP_MORE_LIVES = "GetMoreLives";

	public const string POPUP_SEND_LIVES = "SendLivesPopup";

	public const string POPUP_ASK_LIVES = "AskLivesPopup";

	public const string POPUP_INVITE = "InvitePopup";

	public const string POPUP_FB_LOGIN = "FacebookSignIn";

	public const string POPUP_REQUESTS = "LivesInboxPopup";

	public const string POPUP_LIVES_FULL = "LivesFullPopup";

	public const string POPUP_RECEIVE_KEYS = "ReceiveKeys";

	public const string POPUP_RECEIVE_CURRENCY = "ReceiveCurrencyPopup";

	public const string POPUP_LOST_CONNECTION = "LostConnection";

	public const string POPUP_FUE = "FUE";

	public const string POPUP_MATCH3_FUE = "Match3FUE";

	public const string POPUP_SAVES_RESOLVER = "SavesResolverWindow";

	public const string POPUP_MATCH3_ALICE = "Match3Alice";

	public const string POPUP_AREA_REWARD = "AreaRewardPopup";

	public const string POPUP_ADVERTISEMENT = "AdvertisementPopup";

	public const string POPUP_INVITE_FRIENDS = "InviteFriendsPopup";

	public const string FACEBOOK_SIGNIN_POPUP = "FacebookSignIn";

	public const string POPUP_QUIT_GAME = "QuitGamePopup";

	public const string POPUP_UPDATE_GAME = "UpdatePopup";

	public const string POPUP_MAX_MATCH3_LEVEL = "MaxMatch3LevelPopup";

	public const string POPUP_THANKS_FOR_PURCHASE = "ThanksForPurchasePopup";

	public const string POPUP_RATE_US = "RateUsPopup";

	public const string POPUP_COPY_ID = "CopyIDPopup";

	public const string POPUP_MISSING_N_DAYS = "MissingForNDaysPopup";

	public const string POPUP_DAY_COMPLETE = "DayCompletedRewardPopup";

	public const string POPUP_CHAPTER_COMPLETE = "ChapterCompletedRewardPopup";

	public const string POPUP_MAIL = "MailPopup";

	public const string POPUP_NOTIFICATION = "NotificationPopup";

	public const string POPUP_ASK_ADS = "AskAdsPopup";

	public const string OUR_APPLICATIONS = "OurApplicationsPopup";

	public const string POPUP_ASK_MOVE_BUSINESS = "AskForMoveBusinessPopup";

	public const string POPUP_LOCATION_COMPLETE = "LocationCompletePopup";

	public const string POPUP_DAILY_BONUS = "DailyBonusPopup";

	public const string POPUP_PROGRESS_MAP = "ProgressMapPopup";

	public const float NOT_INTERACTABLE_ALPHA = 0.5f;

	public const float QUEUE_OPEN_DELAY = 0.5f;
}
