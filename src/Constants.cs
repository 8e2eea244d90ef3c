/*
 * Holds shared constants for the game: resource folder paths, asset bundle paths and names, file
 * extensions, localization sheet names, player prefs keys, external links, timing values and
 * analytics item formats. Nearly all are compile-time consts. Two methods pick a key name per
 * environment by reading the environment from the general settings that ResourceManager returns,
 * and fall back to a generic key for any other environment value.
 */
using System;
using UnityEngine;

public static class Constants
{
    public const string START_GAME_ACTION = "FocusCameraToMainCharater";
    
    /// <summary>
    /// The paths in this group are relative folder names with no extension, some nested with
    /// forward slashes.
    /// </summary>
    public const string PATH_TO_ACTIONS = "Actions";
    public const string PATH_TO_DIALOGUE_GAME_OBJECTS = "DialogueGO";
    public const string PATH_TO_DIALOGUE_SPRITES = "DialogueSprites";
    public const string PATH_TO_DIALOGUE_PREFABS = "DialoguePrefabs";
    public const string PATH_TO_FUE_PREFABS = "FUEPrefabs";
    public const string PATH_TO_MAIL_ICONS = "MailIcons";
    public const string PATH_TO_MAIL_WINDOWS = "MailWindows";
    public const string PATH_TO_MAIL_SPRITES = "MailSprites";
    public const string PATH_TO_UI_REWARD_PREFABS = "RewardPrefabs";
    public const string PATH_TO_CUSTOMIZATION_SPRITES = "Customization";
    public const string PATH_TO_QUEST_ICONS = "UI/QuestIcons";
    public const string PATH_TO_AREAS_ICONS = "UI/AreasIcons";
    public const string PATH_TO_STORY_PHOTOS = "StoryPhotos";
    public const string PATH_TO_JOURNAL_FRIENDS = "JournalFriends";
    public const string PATH_TO_ANIMAL_AREAS = "AnimalAreas";
    public const string PATH_TO_HISTORICAL_PHOTOS = "HistoricalPhotos";
    public const string PATH_TO_TEXT_STYLES = "TextStyles";
    public const string PATH_TO_TEXT_STYLES_TEMPLATES = "TextStyles/StylesTemplates";
    public const string PATH_TO_UI_AUDIO_CLIPS = "Audio/UI";
    /// <summary>
    /// Unlike the other folder paths here, this one ends with a slash, so a name appended to it
    /// needs no extra separator.
    /// </summary>
    public const string PATH_TO_UI_BOOSTERS = "UI/Match3/Boosters/";
    public const string PATH_TO_CHARACTER_FOLDER = "Characters";
    public const string PATH_TO_NAVIGATIONPATH = "Navigations/Waypoints";
    public const string PATH_TO_BUBBLE_ICONS = "UI/BubbleIcons";
    public const string PATH_TO_SCRIPTABLE_ACTIONS = "ActionsScriptableObjects";
    public const string PATH_TO_SHOP_CUTSCENE_ACTIONS = "Shop/Cutscenes";
    public const string PATH_TO_TRAINING_CUTSCENE_ACTIONS = "Training/Cutscenes";
    public const string PATH_TO_AREAS_PHOTO = "UI/AreasPhoto";
    public const string PATH_TO_BUSINESS = "Business";
    public const string PATH_TO_BUSINESS_PREFABS = "Business/BusinessPrefabs";
    /// <summary>
    /// This is a file name prefix, not a folder path.
    /// </summary>
    public const string PHOTO_FILE_PREFIX = "photo_";
    public const string PATH_TO_BUILDING_SCRIPTABLE_OBJECTS = "BuildingInteractScriptableObjects";
    
    public const string PATH_TO_PASSERS = "PassersData";
    public const string PATH_TO_TEXT_STYLES_SETTINGS = "TextStyleAtlassesSettings";

    /// <summary>
    /// These paths start from the project's Assets folder, unlike the relative folder names above.
    /// </summary>
    public const string PATH_TO_SPRITES_ATLASES = "Assets/Art/Locations/Atlases";
    /// <summary>
    /// Ends with a slash, unlike its neighbours, so a location name can be appended directly.
    /// </summary>
    public const string PATH_TO_LOCATION_BUNDLES = "Assets/Prefabs/Locations/";
    public const string PATH_TO_RESOURCES_BUNDLES = "Assets/Prefabs/ResBundles";
    public const string PATH_TO_SETTINGS_BUNDLES = "Assets/SettingsBundles";
    public const string PATH_TO_STREAMING_ASSETS_BUNDLES = "Bundles";

    /// <summary>
    /// Extensions are stored without the leading dot.
    /// </summary>
    public const string FILE_EXTENSION_PNG = "png";
    public const string FILE_EXTENSION_PREFAB = "prefab";
    public const string FILE_EXTENSION_XML = "xml";
    public const string FILE_EXTENSION_ASSET = "asset";
    public const string FILE_EXTENSION_MATERIAL = "mat";
    /// <summary>
    /// The bundle names here are all lower case.
    /// </summary>
    public const string COMMON_RESOURCES_BUNDLE_NAME = "commonresources";
    public const string CHARACTER_BUNDLE_NAME = "characters";
    public const string COMMON_SETTINGS_BUNDLE_NAME = "settings";
    public const string COMMON_UI_BUNDLE_NAME = "uibundle";
    public const string AUDIO_BUNDLE_NAME = "audio";

    public const string FILE_PATH_MAILS = "mails";

    /// <summary>
    /// Sheet names for localized strings; each value is its constant's suffix in PascalCase, except
    /// FUE, which stays upper case.
    /// </summary>
    public const string LOCALIZATION_SHEET_COMMON = "Common";
    public const string LOCALIZATION_SHEET_QUESTS = "Quests";
    public const string LOCALIZATION_SHEET_DIALOGUES = "Dialogues";
    public const string LOCALIZATION_SHEET_MAILS = "Mails";
    public const string LOCALIZATION_SHEET_JOURNAL = "Journal";
    public const string LOCALIZATION_SHEET_NOTIFICATIONS = "Notifications";
    public const string LOCALIZATION_SHEET_PHRASES = "Phrases";
    public const string LOCALIZATION_SHEET_BUILDINGS = "Buildings";
    public const string LOCALIZATION_SHEET_MATCH3 = "Match3";
    public const string LOCALIZATION_SHEET_FACEBOOK = "Facebook";
    public const string LOCALIZATION_SHEET_FUE = "FUE";
    public const string LOCALIZATION_SHEET_SPECIAL_OFFERS = "SpecialOffers";
    public const string LOCALIZATION_SHEET_BUSINESS = "Business";
    public const string LOCALIZATION_SHEET_SHOP = "Shop";
    public const string LOCALIZATION_SHEET_TRAINING = "Training";


    public const string LOCALIZATION_SERVICE_KEY_PLURAL_FORMS = "plural_forms";


    public const string BUILDINGS_ROOT_GAMEOBJECT_NAME = "Locations";

    public const int CELL_SIZE_HISTORICAL_PHOTO = 128;

    public const float BUILDING_START_PRESS_DURATION = 0.25f;    
    public const float BUILDING_END_PRESS_DURATION = 1.15f;
    public const float BUILDING_DRAGGING_DISTANCE = 10f;
    public const int NOOB_WINDOW_LOSING_COUNT = 4;

    /// <summary>
    /// Each key is "PlayerPrefs." plus a name; renaming a key means values saved under the old key
    /// are no longer read.
    /// </summary>
    public const string PLAYER_PREFS_MUTE_MUSIC = "PlayerPrefs.MuteMusic";
    public const string PLAYER_PREFS_MUTE_SOUND = "PlayerPrefs.MuteSound";
    public const string PLAYER_PREFS_LAST_SAVE_DATE = "PlayerPrefs.LastSaveDate";
    public const string USER_INPUT_NAME = "name";

    /// <summary>
    /// Unlike its neighbours this is a static property, not a const, so its value is read at run
    /// time rather than copied into callers.
    /// </summary>
    public static string PushDisableKey => "PushDisable";

    public const string LINK_RATE_US_GOOGLE_PLAY =
        "https://play.google.com/store/apps/details?id=com.example.greengame";
    public const string LINK_RATE_US_APP_STORE =
        "https://itunes.apple.com/us/app/example-green-game/id0000000000";
    public const string LINK_RATE_US_FACEBOOK =
        "https://play.google.com/store/apps/details?id=com.example.greengame";
    public const string LINK_FACEBOOK =
        "https://www.facebook.com/Example-Green-Game-0000000000/";
    public const string LINK_YOUTUBE =
        "https://www.youtube.com/channel/EXAMPLE_CHANNEL_ID";
    public const string LINK_INSTAGRAM =
        "https://www.instagram.com/example_green_game/";
    public const string LINK_TWITTER =
        "https://play.google.com/store/apps/details?id=com.example.greengame";
    public const string FACEBOOK_GROUP_ID = "YOUR_FACEBOOK_GROUP_ID";
    public const string FACEBOOK_APP_LINKS_URL = "https://fb.me/YOUR_APP_LINK_ID";
    public const string FACEBOOK_URL = "http://facebook.com/dialog/feed";
    public const string FACEBOOK_APP_ID = "YOUR_FACEBOOK_APP_ID";
    public const string MAIL_ISSUE_REPORT = "support@greengame.example";

    public const float FACEBOOK_REQUESTS_SHORT_DELAY = 2f;
    public const float FACEBOOK_REQUESTS_LONG_DELAY = 10f;
    
    /// <summary>
    /// Returns the game id key for the configured environment: Production gives the p_ key and
    /// Development the of_ key. Any other environment value falls through the switch to the
    /// unprefixed key. The settings are read on every call, so the result follows whatever
    /// environment is set at that moment.
    /// </summary>
    public static string GetKeyGameId()
    {
        switch (ResourceManager.GetGeneralSettings().environment)
        {
            case GeneralSettings.Environment.Production:
                return "p_game_id";
            case GeneralSettings.Environment.Development:
                return "of_game_id";
        }

        return "game_id";
    }

    /// <summary>
    /// Same switch as GetKeyGameId, for the token: Production gives p_game_token, Development
    /// of_game_token, anything else game_token; keep both methods in step so id and token belong to
    /// the same environment.
    /// </summary>
    public static string GetKeyGameToken()
    {
        switch (ResourceManager.GetGeneralSettings().environment)
        {
            case GeneralSettings.Environment.Production:
                return "p_game_token";
            case GeneralSettings.Environment.Development:
                return "of_game_token";
        }

        return "game_token";
    }

    public const string UI_AUDIO_CLIP_NAME_TASK = "ui_task";
    public const string UI_AUDIO_CLIP_NAME_GET_TASK = "ui_task_get";
    

    /// <summary>
    /// Values with {0} are format strings, so string.Format fills in the item; for example,
    /// formatting the power-up value with Hammer gives Booster.Hammer.
    /// </summary>
    public const string ANALYTICS_ITEM_POWER_UP = "Booster.{0}";
    public const string ANALYTICS_ITEM_LIVES_REFILL = "LivesRefill";
    public const string ANALYTICS_ITEM_TURNS_REFILL = "TurnsRefill.{0}";
    public const string ANALYTICS_ITEM_LIGHTNING = "Lightning";
    public const string ANALYTICS_ITEM_RETURN_LIZARD = "ReturnLizard";
    public const string ANALYTICS_ITEM_SPECIAL_OFFER = "SpecialOffer.{0}";

    public const string FB_REQUEST_DATA_INVITE = "inv";

    public const string PP = "YOUR_PP_KEY";

    
    public const string UNAUTHORIZED_SESSION = "UNAUTH";
    public const long SESSION_DISCONNECT_TIME = 600000L; // 10 min = 600000 ms
    public const string SESSIONS_HISTORY_KEY = "SESSIONS_HISTORY";
    
    /// <summary>
    /// readonly fixes only the array reference, so any element written through it is seen by every
    /// reader.
    /// </summary>
    public static readonly string[] FIREWORKS = {"FireworkBlue", "FireworkRed", "FireworkYellow"};

    public const string ASK_ADS_POPUP_MAIN_KEY = "AskAdsPopup.Main";
    public const string GO_TO_OUR_APPLICATIONS_MAIN_KEY = "GoToOurApplication.Main";
}
