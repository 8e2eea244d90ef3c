/// <summary>
/// Collects game-wide constants: settings asset names, several full project asset paths, a bundle
/// name, a save serializer version, and scene names. Most PATH_TO_ values are bare names, while the
/// three _BUNDLES entries are full project paths with a file extension. The two kinds are different
/// path forms and cannot be swapped for each other.
/// </summary>
public static class GameConstants
{
    /// <summary>
    /// These are bare names with no folder or extension; entries such as Match3/TaskDataBase add a
    /// subfolder prefix.
    /// </summary>
    public const string PATH_TO_GENERAL_SETTINGS = "GeneralSettings";
    public const string PATH_TO_CURRENCY_SETTINGS = "CurrencySettings";
    public const string PATH_TO_LIVES_SETTINGS = "LivesSettings";
    public const string PATH_TO_GAME_SETTINGS = "GameSettings";
    public const string PATH_TO_BOOSTER_SETTINGS = "BoosterSettings";
    public const string PATH_TO_LEVEL_BOOSTERS_SETTINGS = "LevelBoostersSettingsPack";
    /// <summary>
    /// This is a full project path including the .asset extension, unlike the bare name
    /// GameSettings in PATH_TO_GAME_SETTINGS.
    /// </summary>
    public const string PATH_TO_GAME_SETTINGS_BUNDLES = "Assets/Resources/GameSettings.asset";
    public const string PATH_TO_ANALYTICS_SETTINGS = "AnalyticsSettings";
    public const string PATH_TO_ADVERTISEMENT_SETTINGS = "AdvertisementSettings";
    /// <summary>
    /// Holds the same string as GiftsConstants.PACK_ALL_GIFTS_PACKS.
    /// </summary>
    public const string PATH_TO_ALL_GIFTS_PACK = "AllGiftsPacks";
    public const string PATH_TO_TOOLTIPS = "Tooltips";
    public const string PATH_TO_SCREENSHOTBOT_SETTINGS = "ScreenshotBotSettings";
    public const string PATH_TO_STORE_PRODUCTS = "StoreProductsData";
    public const string PATH_TO_FUE_SETTINGS = "FUESettings";
    public const string PATH_TO_GAME_FUE_SETTINGS = "GameFUESettings";
    /// <summary>
    /// These full paths end in .txt, not .asset like PATH_TO_GAME_SETTINGS_BUNDLES.
    /// </summary>
    public const string PATH_TO_STORE_PRODUCTS_BUNDLES = "Assets/Resources/StoreProductsData.txt";
    public const string PATH_TO_SPECIAL_OFFERS_BUNDLES = "Assets/Resources/SpecialOffers.txt";
    public const string PATH_TO_LOCATION_ASSET_BUNDLES_SETTINGS = "LocationAssetBundlesSettings";
    public const string PATH_TO_MAILS = "Mails";
    public const string PATH_TO_QUESTS_DATABASE = "QuestsDatabase";
    public const string PATH_TO_BUILDING_SETTINGS = "BuildingsSettings";
    public const string PATH_TO_BUSINESS_SETTINGS = "BusinessSettings";
    public const string PATH_TO_SHOP_SETTINGS = "ShopSettings";
    public const string PATH_TO_TASK_SETTINGS = "Match3/TaskDataBase";
    public const string PATH_TO_SIGN_CHIP_SPRITES = "Match3/SignChipSprites";
    public const string PATH_TO_LANGUAGE_SETTINGS = "LanguageIconSettings";
    public const string PATH_TO_TRAINING_SETTINGS = "TrainingSettings";
    public const string PATH_TO_MATCH3_SETTINGS = "Match3Settings";
    public const string PATH_TO_SHARING_SETTINGS = "SharingSettings";
    public const string PATH_TO_OG_SHARING_SETTINGS = "OpenGraphSharingSettings";
    public const string PATH_TO_STRING_TO_NUMBER_LIBRARY = "StringToNumberLibrary";
    public const string PATH_TO_ANIMATION_SETTINGS = "AnimationSettings";

    public const string MATCH3_FUE_BUNDLE_NAME = "commonresources";
	/// <summary>
	/// Integer version of the save serializer, set to 2.
	/// </summary>
	public const int CURRENT_SAVE_SERIALIZER_VERSION = 2;

	/// <summary>
	/// The remaining entries are scene names, followed by one chapter name at the end.
	/// </summary>
	public const string SPLASH_SCREEN = "SplashScreen";
    public const string START_SCENE = "GameStart";
    public const string GARDEN_SCENE = "CityMajor";
    public const string DEMO_MATCH3_SCENE = "DemoMatch3";
    public const string MATCH3_SCENE = "Match3Scene";
    public const string MATCH3_CREATOR_SCENE = "Match3SceneCreator";
    public const string MATCH3_CREATOR_TEST_SCENE = "Match3SceneTester";
    public const string TRAINING_CHAPTER_NAME = "training";
}
