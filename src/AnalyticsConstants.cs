/*
 * Holds the text and integer keys used to name analytics events and their parameters, and maps
 * game objects to analytics product and level identifiers. Most members are compile-time constants
 * grouped by prefix: DTD ones for event and parameter names, and GS ones for offline events,
 * transactions, progress and product movements. Two nested classes carry identical sets of
 * lower-case parameter names. Five static helpers turn rewards, boosters, soft currencies and
 * Match3 level types into the numeric IDs and product names defined here, and GetProductByReward
 * hands boosters on to GetProductByBooster. The helpers keep no state and return id 0 with an
 * empty name, or a main-level value, for inputs they don't map.
 */
using System.Collections.Generic;

using Match3Engine;

using Debug = UnityEngine.Debug;

/// <summary>
/// All members are const or static, so the class is used through its name and never needs an
/// instance. Because C# copies const values into each call site at compile time, code in other
/// assemblies that reads these constants keeps the old value until it is rebuilt.
/// </summary>
public class AnalyticsConstants
{
	/// <summary>
	/// The three source type IDs describe where a purchase happened, while the source IDs below
	/// describe what it was for. The two sets are separate dimensions, which is why the text
	/// default appears in both without conflict.
	/// </summary>
	public const string BUY_IAP_SOURCE_TYPE_ID_MATCH3                       = "match3";                     // IAP purchase from Match3 game 
	public const string BUY_IAP_SOURCE_TYPE_ID_LOCATION                     = "location";                   // IAP purchase from Location scene
	public const string BUY_IAP_SOURCE_TYPE_ID_DEFAULT                      = "default";                    // IAP purchase from other scene

	/// <summary>
	/// Each source ID here is reused by a matching COIN_SPEND_SOURCE_ID constant further down.
	/// Editing one of these strings therefore also changes the identifier reported for the matching
	/// coin spend.
	/// </summary>
	public const string BUY_IAP_SOURCE_ID_CUSTOMIZATION                     = "customization";              // Buy IAP for Customization (coin packs for coins)
	public const string BUY_IAP_SOURCE_ID_GET_MORE_LIVES                    = "get_more_lives";             // Buy IAP for Get More pop-up (all packs)
	public const string BUY_IAP_SOURCE_ID_BUY_BOOSTERS_BEFORE_LEVEL         = "boosters_pre_level";		    // Buy IAP for boosters before level (all packs)
	public const string BUY_IAP_SOURCE_ID_BUY_BOOSTERS_ON_LEVEL             = "boosters_on_level";			// Buy IAP for boosters on level (all packs)
	public const string BUY_IAP_SOURCE_ID_BUY_BOOSTERS_AFTER_FAIL           = "boosters_after_fail";		// Buy IAP for boosters after level fail (all packs)
	public const string BUY_IAP_SOURCE_ID_OUT_OF_MOVES                      = "out_of_moves";               // Buy IAP for 20 moves before out_of_moves (Out of Moves pop-up) and after (at Fail pop-up)
	public const string BUY_IAP_SOURCE_ID_NOOB_HELP                         = "noob_help";                  // Buy IAP for 20 moves at NoobHelp pop-up
    public const string BUY_IAP_SOURCE_ID_BALLOON_RUN_AWAY					= "balloon_run_away";			// Buy IAP for run away balloons
    public const string BUY_IAP_SOURCE_ID_DEFAULT                           = "default";                    // Buy IAP for templorary or without any source change

	/// <summary>
	/// The rate-app source IDs record where the prompt was reached. The two trigger values after
	/// them record whether the game or the user caused the prompt to be shown.
	/// </summary>
	public const string RATE_APP_SOURCE_ID_LEVEL_FINISH                     = "level_finished";             // Rate app
	public const string RATE_APP_SOURCE_ID_SETTINGS                         = "settings";                   // Rate app from setings

	public const string RATE_APP_TRIGER_APP                                 = "game";                       // Button "Rate App" was shown by application itself
	public const string RATE_APP_TRIGER_USER                                = "user";                       // Button "Rate App" was shown by user (from setting)

	/// <summary>
	/// The ad target, reward ID and reward category groups reuse short words. For example, lives
	/// appears as a target, as a reward ID and as REWARD_ID_LIVES. A reader can only tell these
	/// fields apart by the key they are sent under, not by their text.
	/// </summary>
	public const string AD_SHOW_TARGER_REWARD                               = "reward";                     // Ad shown on level fail (watch for a reward)
	public const string AD_SHOW_TARGER_LIVES                                = "lives";                      // Ad shown to increase lives count

	public const string AD_SHOW_REWARD_ID_COIN                              = "coins";                      // Banner to earn coins
	public const string AD_SHOW_REWARD_ID_LIFE                              = "lives";                      // Taking extra life after watching an ad

	/// <summary>
	/// The ad source IDs name the screen or element that offered the ad. get_more_lives has the
	/// same text as the IAP source ID for the Get More pop-up, so both report that pop-up the same
	/// way.
	/// </summary>
	public const string AD_SHOW_SOURCE_ID_BUSINESS                          = "business_cinema_building";	// Banner to view business cinema building
	public const string AD_SHOW_SOURCE_ID_MORE_LIFES                        = "get_more_lives";				// Get More Lives pop-up
	public const string AD_SHOW_SOURCE_ID_OUT_MOVES                         = "out_moves";					// Out of Moves pop-up
	public const string AD_SHOW_SOURCE_ID_TRY_AGAIN                         = "try_again_level";			// Level Fail 
	public const string AD_SHOW_SOURCE_ID_JOURNAL                           = "journal";					// Content of journal
	public const string AD_SHOW_SOURCE_ID_GAMEUI                            = "gameui";						// + Keys button in gameUI

	/// <summary>
	/// Quest action values go with quest events. The activated state is sent as available rather
	/// than activated, so anything reading these events must match available.
	/// </summary>
	public const string QUEST_ACTION_ID_ACTIVATED                           = "available";                  // Activated quest
	public const string QUEST_ACTION_ID_PASSED                              = "passed";                     // Passed qust

	public const string REWARD_ID_COINS                                     = "coins";                      // Reward for video - coint
	public const string REWARD_ID_LIVES                                     = "lives";                      // Reward for video - lives

	/// <summary>
	/// Reward source IDs name where a reward came from. The three absence values differ only in
	/// their day count, which is written into both the constant name and its text.
	/// </summary>
	public const string REWARD_SOURCE_ID_VIDEO                              = "video";                      // Reward geted from video
	public const string REWARD_SOURCE_ID_FACEBOOK                           = "facebook";                   // Rewars geted from facebook
	public const string REWARD_SOURCE_ID_2_DAY_ABSENT                       = "2_day_absence";              // Coins for 2 days absensce
	public const string REWARD_SOURCE_ID_5_DAY_ABSENT                       = "5_day_absence";              // Coins for 5 days absensce
	public const string REWARD_SOURCE_ID_7_DAY_ABSENT                       = "7_day_absence";              // Coins for 7 days absensce

	public const string REWARD_CATEGOTRY_ID_MATCH3                          = "match3";			            // ID of reward category - match 3
	public const string REWARD_CATEGOTRY_ID_ADS                             = "ads";			            // ID of reward category - ulocked reward for watching ads, activate only after 7 days absence reward
	public const string REWARD_CATEGOTRY_ID_LOCATION                        = "location";		            // ID of reward category - rewards for time quest


	/// <summary>
	/// These are defined by reference to the reward category constants rather than as new literals.
	/// A change to REWARD_CATEGOTRY_ID_MATCH3 or REWARD_CATEGOTRY_ID_LOCATION therefore changes the
	/// coin-spend source types too.
	/// </summary>
	public const string COIN_SPEND_SOURCE_TYPE_ID_MATCH3                    = REWARD_CATEGOTRY_ID_MATCH3;   // Coins spend in match3 scene 
	public const string COIN_SPEND_SOURCE_TYPE_ID_LOCATION                  = REWARD_CATEGOTRY_ID_LOCATION; // Coins spend in location scene

	/// <summary>
	/// Every coin-spend source ID aliases the IAP source ID of the same purpose. A coin purchase
	/// and a real-money purchase made for the same reason then report one shared identifier.
	/// </summary>
	public const string COIN_SPEND_SOURCE_ID_CUSTOMIZATION                  = BUY_IAP_SOURCE_ID_CUSTOMIZATION;			    // Coins spend for Customization
	public const string COIN_SPEND_SOURCE_ID_GET_MORE_LIVES                 = BUY_IAP_SOURCE_ID_GET_MORE_LIVES;			    // Coins spend for Get More pop-up (1 coin = 1 life)
	/// <summary>
	/// This uses the same balloon_run_away text as the IAP source, so coin spends and purchases for
	/// run-away balloons stay comparable under one identifier.
	/// </summary>
	public const string COIN_SPEND_SOURCE_ID_BALLOON_RUN_AWAY				= BUY_IAP_SOURCE_ID_BALLOON_RUN_AWAY;
    public const string COIN_SPEND_SOURCE_ID_BUY_BOOSTERS_BEFORE_LEVEL      = BUY_IAP_SOURCE_ID_BUY_BOOSTERS_BEFORE_LEVEL;	// Coins spend for boosters before level
	public const string COIN_SPEND_SOURCE_ID_BUY_BOOSTERS_ON_LEVEL          = BUY_IAP_SOURCE_ID_BUY_BOOSTERS_ON_LEVEL;		// Coins spend for boosters on level  
	public const string COIN_SPEND_SOURCE_ID_BUY_BOOSTERS_AFTER_FAIL        = BUY_IAP_SOURCE_ID_BUY_BOOSTERS_AFTER_FAIL;	// Coins spend for boosters after level fail
	public const string COIN_SPEND_SOURCE_ID_OUT_OF_MOVES                   = BUY_IAP_SOURCE_ID_OUT_OF_MOVES;				    // Buy IAP for 20 moves before out_of_moves (Out of Moves popup popu-up) and after (at Fail pop-up)
	public const string COIN_SPEND_SOURCE_ID_NOOB_HELP                      = BUY_IAP_SOURCE_ID_NOOB_HELP;					// Coins spend for noob help


    /// <summary>
    /// These parameter names are used exactly as written, including spaces and spelling. Renaming a
    /// C# constant changes nothing outside the program, but editing its text changes the key that
    /// data is recorded under.
    /// </summary>
    public const string DTD_PARAM_LEVEL_NUMBER                              = "level number";
	public const string DTD_PARAM_LEVEL_COMPLETED                           = "completed";
	public const string DTD_PARAM_LEVEL_KEY                                 = "level key";
	public const string DTD_PARAM_LEVEL_ADS_WATCHED                         = "ads_watched";
	public const string DTD_PARAM_LEVEL_CHALLANGE_ID                        = "challange id";
	public const string DTD_PARAM_NUMBER_OF_TRANSACTIONS                    = "number of transactions";
    public const string DTD_PARAM_AD_STEPS_USED_COUNT                       = "adsteps_used_count";
    /// <summary>
    /// Both boost keys hold a {0} placeholder, which makes them composite format strings. Passing
    /// them to string.Format with a booster name such as Rakes gives boost_used_inlvl_Rakes or
    /// boost_used_beforelvl_Rakes, one key per booster.
    /// </summary>
    public const string DTD_PARAM_BOOST_USED_IN_LEVEL                       = "boost_used_inlvl_{0}";
    public const string DTD_PARAM_BOOST_USED_BEFORE_LEVEL                   = "boost_used_beforelvl_{0}";
    public const string DTD_PARAM_UNUSED_STEPS                              = "unused_steps";
    public const string DTD_PARAM_UNUSED_STEPS_NO_ADD                       = "unused_steps_no_add";

	/// <summary>
	/// The Sync and Mismatch event families each have four members. Each member combines lower or
	/// higher with level or coins, naming which of two compared values was selected.
	/// </summary>
	public const string DTD_EVENT_SYNC_LOWER_LVL_SELECTED                   = "Sync lower level selected";
	public const string DTD_EVENT_SYNC_HIGHER_LVL_SELECTED                  = "Sync higher level selected";
	public const string DTD_EVENT_SYNC_LOWER_COINS_SELECTED                 = "Sync lower coins selected";
	public const string DTD_EVENT_SYNC_HIGHER_COINS_SELECTED                = "Sync higher coins selected";

	public const string DTD_EVENT_MISMATCH_LOWER_LVL_SELECTED               = "Mismatch lower level selected";
	public const string DTD_EVENT_MISMATCH_HIGHER_LVL_SELECTED              = "Mismatch higher level selected";
	public const string DTD_EVENT_MISMATCH_LOWER_COINS_SELECTED             = "Mismatch lower coins selected";
	public const string DTD_EVENT_MISMATCH_HIGHER_COINS_SELECTED            = "Mismatch higher coins selected";

	/// <summary>
	/// The event names use several styles: spaced words such as Gold Balance and joined words such
	/// as InviteFriendsSent. Each string is its own identifier, so a new event should copy the
	/// exact text already in use instead of a common pattern.
	/// </summary>
	public const string DTD_EVENT_GOLD_BALANCE                              = "Gold Balance";
	public const string DTD_EVENT_GOLD_SPENT                                = "Gold Spent";
	public const string DTD_EVENT_VIDEO_ENGAGED_USERS                       = "Video Engaged Users";
	public const string DTD_EVENT_INVITE_FRIENDS_SENT                       = "InviteFriendsSent";
	public const string DTD_EVENT_ACCOUNT_ENTERED                           = "AccountEntered";
	public const string DTD_EVENT_QUEST_STARTED                             = "Play Quest";
	public const string DTD_EVENT_QUEST_STARTEDFORCOINS                     = "Play Quest For Coins";
	public const string DTD_EVENT_QUEST_COMPLETED                           = "Complete Quest";
	public const string DTD_EVENT_BUILDING_CUSTOMIZED                       = "BuildingCustomized";

	/// <summary>
	/// Challenge events come in start and complete pairs for two challenge kinds, Cont and Row. A
	/// started challenge and a finished one can then be told apart for each kind.
	/// </summary>
	public const string DTD_EVENT_START_CHALLENGE_CONTINUES                 = "StartChallengeCont";
	public const string DTD_EVENT_COMPLETE_CHALLENGE_CONTINUES              = "CompleteChallengeCont";
	public const string DTD_EVENT_START_CHALLENGE_IN_A_ROW                  = "StartChallengeRow";
	public const string DTD_EVENT_COMPLETE_CHALLENGE_IN_A_ROW               = "CompleteChallengeRow";

	public const string DTD_EVENT_RATE_APP_FROM_POPUP                       = "RateAppFromPopup";
	public const string DTD_EVENT_RATE_APP_FROM_SETTINGS                    = "RateAppFromSettings";

	/// <summary>
	/// CompleteXXXLevelInventory and CompleteXXXLevelEngagement are fixed strings as written; the
	/// XXX is part of the text and nothing in this class replaces it.
	/// </summary>
	public const string DTD_EVENT_COMPLETE_XXX_LEVEL_INVENTORY              = "CompleteXXXLevelInventory";
	public const string DTD_EVENT_COMPLETE_XXX_LEVEL_ENGAGEMENT             = "CompleteXXXLevelEngagement";
	public const string DTD_EVENT_BUY_BOOSTER_BEFORE_LEVEL                  = "BuyBoostBeforeLevel";
	public const string DTD_EVENT_BUY_BOOSTER_ON_LEVEL                      = "BuyBoostOnLevel";

	/// <summary>
	/// Location, shop and plant events are paired with the DTD_PARAM_LOCATION_ID, DTD_PARAM_ITEM_ID
	/// and DTD_PARAM_PLANT_ID keys defined below, which carry the matching identifiers.
	/// </summary>
	public const string DTD_EVENT_LOCATION_UNLOCKED                         = "LocationUnlocked";
	public const string DTD_EVENT_DAY_FINISHED                              = "DayFinished";
	public const string DTD_EVENT_LOCATION_RESTORED                         = "LocationRestored";
	public const string DTD_EVENT_MY_SHOP_OPENED                            = "MyShopOpened";
	public const string DTD_EVENT_MY_SHOP_PURCHASED                         = "MyShopPurchased";
	public const string DTD_EVENT_PLANT_UNLOCKED                            = "PlantUnlocked";
	public const string DTD_EVENT_PLANT_WATERED                             = "PlantWatered";
	public const string DTD_EVENT_PLANT_GAVE_REWARD                         = "PlantGaveReward";

	/// <summary>
	/// These parameter names use capitalised words, for example Level and Completed. The lower-case
	/// level and completed constants near the top are different keys, so a value written under one
	/// isn't found under the other.
	/// </summary>
	public const string DTD_PARAM_COINS                                     = "Coins";
	public const string DTD_PARAM_VIEWS                                     = "Views";
	public const string DTD_PARAM_DATE                                      = "Date";
	public const string DTD_PARAM_TYPE                                      = " Type";
	public const string DTD_PARAM_AMOUNT                                    = "Amount";
	public const string DTD_PARAM_ALL                                       = "All";
	public const string DTD_PARAM_QUEST_ID                                  = "QuestID";
	public const string DTD_PARAM_QUEST_COINS                               = "QuestCoins";
	public const string DTD_PARAM_BUILDING_ID                               = "BuildingID";
	public const string DTD_PARAM_SKIN_ID                                   = "SkinID";
	public const string DTD_PARAM_LEVEL                                     = "Level";
	public const string DTD_PARAM_REWARD_ID                                 = "RewardId";
	public const string DTD_PARAM_ATTEMPTS                                  = "Attempts";
	public const string DTD_PARAM_FAILED_LEVEL_ID                           = "FailedId";
	public const string DTD_PARAM_COMPLETED                                 = "Completed";
	public const string DTD_PARAM_COINS_SPENT                               = "CoinsSpent";
	public const string DTD_PARAM_ADDITIONAL_STEPS                          = "AdditionalSteps";
	public const string DTD_PARAM_COINS_EARNED                              = "CoinsEarned";
	public const string DTD_PARAM_REWARDED_VIDEO                            = "RewardedVideo";
	public const string DTD_PARAM_DEPOSITS                                  = "Deposits";
	public const string DTD_PARAM_BOOSTER_ID                                = "Booster";
	public const string DTD_PARAM_LOCATION_ID                               = "Location";
    public const string DTD_PARAM_DAY                                       = "Day";
    public const string DTD_PARAM_DURATION                                  = "Duration";      // Seconds
	public const string DTD_PARAM_MOVES_LEFT                                = "MovesLeft";
	public const string DTD_PARAM_MOVES_LIMIT                               = "MovesLimit";
	public const string DTD_PARAM_ITEM_ID                                   = "ItemId";
	public const string DTD_PARAM_KEYS                                      = "Keys";
	public const string DTD_PARAM_PLANT_ID                                  = "PlantId";
	public const string DTD_PARAM_AB_GROUP                                  = "ABGroup";
	public const string DTD_PARAM_AB_VERSION                                = "ABVersion";

	/// <summary>
	/// The booster parameter names here have the same text as the PARAM_BOOSTER constants in both
	/// nested classes. They are still independent constants, so changing one set does not update
	/// the others.
	/// </summary>
	public const string DTD_PARAM_BOOSTER_FRUITMIX_AND_WATERMELON           = "FruitmixWatermelon";
	public const string DTD_PARAM_BOOSTER_WATERMELON                        = "Watermelon";
	public const string DTD_PARAM_BOOSTER_PUMPKIN_AND_WATERMELON            = "PumpkinWatermelon";
	public const string DTD_PARAM_BOOSTER_MEGAGRAPEFRUIT                    = "Megagrapefruit";
	public const string DTD_PARAM_BOOSTER_VITAMIN_BOMB                      = "VitaminBomb";
	public const string DTD_PARAM_BOOSTER_RAKES                             = "Rakes";
	public const string DTD_PARAM_BOOSTER_SWAP                              = "Swap";

	/// <summary>
	/// DTD_CURRENCY_NAME_COINS has the same text, Coins, as DTD_PARAM_COINS. The two remain
	/// separate constants for the currency name and the parameter key.
	/// </summary>
	public const string DTD_CURRENCY_NAME_COINS                             = "Coins";

	/// <summary>
	/// The three purchase types are repeated with the same text in each nested class as
	/// PURCHASE_TYPE constants.
	/// </summary>
	public const string DTD_PURCHASE_TYPE_REFILL_OF_LIVES                   = "RefillOfLives";
	public const string DTD_PURCHASE_TYPE_CONINUE_PLAYING                   = "ContinuePlaying";
	public const string DTD_PURCHASE_TYPE_BOOSTS                            = "Boosts";

	/// <summary>
	/// The invite types name the place an invite was sent from and go with the InviteFriendsSent
	/// event.
	/// </summary>
	public const string DTD_INVITE_TYPE_MAIN_SCENE                          = "MainScene";
	public const string DTD_INVITE_TYPE_REMINDER_BETWEEN_LEVELS             = "ReminderBetweenLevels";
	public const string DTD_INVITE_TYPE_REWARD                              = "Reward";
	public const string DTD_INVITE_TYPE_REMINDER_LIVES_POPUP                = "ReminderLivesPopup";

	/// <summary>
	/// The GS offline event names are upper-case words with underscores. The transaction and
	/// progress pairs split one operation into a send or start event and a later result or finish
	/// event.
	/// </summary>
	public const string GS_OFFLINE_EVENT_CONNECT                            = "CONNECT";
	public const string GS_OFFLINE_EVENT_LOGIN                              = "LOGIN";
	public const string GS_OFFLINE_EVENT_USER_PROFILE                       = "USER_PROFILE";
	public const string GS_OFFLINE_EVENT_SET_LEVEL                          = "SET_LEVEL";
	public const string GS_OFFLINE_EVENT_DISCONNECT                         = "DISCONNECT";
	public const string GS_OFFLINE_EVENT_SEND_TRANSACTION                   = "SEND_TRANSACTION";
	public const string GS_OFFLINE_EVENT_TRANSACTION_RESULT                 = "TRANSACTION_RESULT";
	public const string GS_OFFLINE_EVENT_PROGRESS_START                     = "PROGRESS_START";
	public const string GS_OFFLINE_EVENT_PROGRESS_FINISH                    = "PROGRESS_FINISH";
	public const string GS_OFFLINE_EVENT_PRODUCT_MOVEMENTS                  = "PRODUCT_MOVEMENTS";

	/// <summary>
	/// Category type IDs are not contiguous: 1, 2, 8 and then 15 to 21. Each one pairs with the
	/// GS_CATEGORY_TYPE name constant of the same suffix in the next group; for example, 15 pairs
	/// with Tiger traning.
	/// </summary>
	public const int GS_CATEGORY_TYPE_ID_REGULAR_LEVEL                      = 1;
	public const int GS_CATEGORY_TYPE_ID_QUEST                              = 2;
	public const int GS_CATEGORY_TYPE_ID_ANIMALS_LEVEL                      = 8;
	public const int GS_CATEGORY_TYPE_ID_TIGER_LEVEL                        = 15;
	public const int GS_CATEGORY_TYPE_ID_LION_LEVEL                         = 16;
	public const int GS_CATEGORY_TYPE_ID_PANTHER_LEVEL                      = 17;
	public const int GS_CATEGORY_TYPE_ID_ZEBRA_LEVEL                        = 18;
	public const int GS_CATEGORY_TYPE_ID_GIRAFEF_LEVEL                      = 19;
	public const int GS_CATEGORY_TYPE_ID_RHINO_LEVEL                        = 20;
	public const int GS_CATEGORY_TYPE_ID_FOOD_CART_LEVEL                    = 21;

	/// <summary>
	/// The display names are matched to the category IDs above only by the constant suffix; no code
	/// here ties them together. Adding a category therefore means adding both an ID and a name.
	/// </summary>
	public const string GS_CATEGORY_TYPE_NAME_REGULAR_LEVEL                 = "Regular level";
	public const string GS_CATEGORY_TYPE_NAME_QUEST                         = "Quest";
	public const string GS_CATEGORY_TYPE_NAME_ANIMALS_LEVEL                 = "Animal levels";
	public const string GS_CATEGORY_TYPE_TIGER_LEVEL                        = "Tiger traning";
	public const string GS_CATEGORY_TYPE_LION_LEVEL                         = "Lion traning";
	public const string GS_CATEGORY_TYPE_PANTHER_LEVEL                      = "panther traning";
	public const string GS_CATEGORY_TYPE_ZEBRA_LEVEL                        = "Zebra traning";
	public const string GS_CATEGORY_TYPE_GIRAFEF_LEVEL                      = "Giraffe traning";
	public const string GS_CATEGORY_TYPE_RHINO_LEVEL                        = "Rhino traning";
	public const string GS_CATEGORY_TYPE_FOOD_CART_LEVEL                    = "Food cart upgrade level";

	/// <summary>
	/// The level_type_id key is separate from the GS_PARAM group below. GetLevelTypeId at the end
	/// of the class produces values in the level type ID range from 8 to 11.
	/// </summary>
	public const string GS_LEVEL_TYPE_ID                                    = "level_type_id";

	/// <summary>
	/// These are the GS parameter keys in snake_case. Numeric fields such as transaction status,
	/// payment method, progress type, movement source and product action take their values from the
	/// integer groups after the nested classes.
	/// </summary>
	public const string GS_PARAM_DEPOSIT_AMOUNT                             = "deposit_amount";
	public const string GS_PARAM_DEPOSIT_CURRENCY                           = "deposit_currency";
	public const string GS_PARAM_INTERNAL_TXN_ID                            = "internal_transaction_id";
	public const string GS_PARAM_OFFER_ID                                   = "offer_id";
	public const string GS_PARAM_OFFER_POSITION                             = "offer_position";
	public const string GS_PARAM_OFFER_SEGMENT_ID                           = "offer_segment_id";
	public const string GS_PARAM_RECEIVE_COINS_AMOUNT                       = "receive_amount_1";
	public const string GS_PARAM_BONUS_COINS_AMOUNT                         = "bonus_amount_1";
	public const string GS_PARAM_TXN_SOURCE_ID                              = "transaction_source_id";
	public const string GS_PARAM_ORIGINAL_OFFER_AMOUNT                      = "original_offer_amount";
	public const string GS_PARAM_EXTERNAL_TXN_ID                            = "external_transaction_id";
	public const string GS_PARAM_TXN_STATUS_ID                              = "transaction_status_id";
	public const string GS_PARAM_PAID_TAX_AMOUNT                            = "paid_tax_amount";
	public const string GS_PARAM_PAYMENT_COUNTRY_ID                         = "payment_country_id";
	public const string GS_PARAM_PAYMENT_METHO_ID                           = "payment_method_id";
	public const string GS_PARAM_CATEGORY_ID                                = "category_id";
	public const string GS_PARAM_CATEGORY_TYPE                              = "category_type";
	public const string GS_PARAM_IS_TIME_DEPENDED                           = "is_time_depended";
	public const string GS_PARAM_P_KEY_ID                                   = "keyid";
	public const string GS_PARAM_KEY_NAME                                   = "keyname";
	public const string GS_PARAM_PROGRESS_TYPE                              = "progress_type";
	/// <summary>
	/// GS_PARAM_LOCATION_ID has the text quest_order_id, the same as GS_PARAM_QUEST_ORDER_ID. A
	/// value set through either constant ends up under the same key.
	/// </summary>
	public const string GS_PARAM_LOCATION_ID                                = "quest_order_id";
	public const string GS_PARAM_PROGRESS_STATUS_ID                         = "state";
	public const string GS_PARAM_SECONDARY_LEVEL                            = "secondary_level";
	public const string GS_PARAM_FINISH_RATE                                = "finish_rate";
	public const string GS_PARAM_MOVEMENT_SOURCE_ID                         = "movement_source_id";
	public const string GS_PARAM_PACKAGE_ID                                 = "package_id";
	public const string GS_PARAM_PRODUCT_ACTION_ID                          = "product_action_id";
	public const string GS_PARAM_PRODUCT_COUNT                              = "product_count";
	public const string GS_PARAM_PRODUCT_ID                                 = "product_id";
	public const string GS_PARAM_PRODUCT_NAME                               = "product_name";
	public const string GS_PARAM_PRICE_DISCOUNT                             = "price_discount_percentage";
	public const string GS_PARAM_KEY_ID                                     = "key_id";
	/// <summary>
	/// This has the same text as GS_PARAM_PRICE_DISCOUNT, so both constants address one key.
	/// </summary>
	public const string GS_PARAM_PRICE_DISCOUNT_PERCENTAGE                  = "price_discount_percentage";
	public const string GS_PARAM_PRODUCT_WORTH_HC                           = "product_worth_hc";
	public const string GS_PARAM_MOVEMENT_SOURCE_TYPE_NAME                  = "movement_source_type_name";
	public const string GS_PARAM_PROMOTION_ID                               = "promotion_id";
	public const string GS_PARAM_PROMOTION_RUN_ID                           = "promotion_run_id";
	public const string GS_PARAM_QUEST_ORDER_ID                             = "quest_order_id";
	public const string GS_PARAM_PAYMENT_AMOUNT_1                           = "payment_amount_1";
	public const string GS_PARAM_PAYMENT_PRODUCT_ID_1                       = "payment_product_id_1";
	public const string GS_PARAM_PAYMENT_PRODUCT_NAME_1                     = "payment_product_name_1";
	public const string GS_PARAM_MOVEMENT_SOURCE_TYPE_ID                    = "movement_source_type_id";

	/// <summary>
	/// The nested constant class is reached as a member of the outer class. Its keys are lower-case
	/// snake_case, such as coins_spent, and differ from the outer DTD_PARAM keys such as
	/// CoinsSpent, so the two sets can't be used in place of each other.
	/// </summary>
	public class DevToDev
	{
		public const string PARAM_LEVEL                                         = "level";
		public const string PARAM_COMPLETED                                     = "completed";
		public const string PARAM_COINS_SPENT                                   = "coins_spent";
		public const string PARAM_COINS_EARNED                                  = "coins_earned";
		public const string PARAM_ADS_WATCHED                                   = "rewarded_video_watched";
		public const string PARAM_ADDITIONAL_MOVES_PURCHASED                    = "admoves_purchases";
		public const string PARAM_DEPOSITS_COUNT                                = "level_deposits";
		public const string PARAM_DEPOSITOR                                     = "depositor";
		public const string PARAM_NEW_DEPOSITOR                                 = "new_depositor";
		public const string PARAM_COINS                                         = "Coins";
		public const string PARAM_DATE                                          = "Date";
		public const string PARAM_CHALLANGE_ID                                  = "challenge_id";
		public const string PARAM_DURATION                                      = "duration";
		public const string PARAM_MOVES_LEFT                                    = "moves_left";
		public const string PARAM_MOVES_LIMIT                                   = "moves_limit";
		public const string PARAM_UNUSED_STEPS_ADD                              = "unused_steps_add";
		public const string PARAM_UNUSED_STEPS_NO_ADD                           = "unused_steps_no_add";
		public const string PARAM_AB_TESTGROUP_ID                               = "ab_testgroup_id";
		public const string PARAM_AB_TESTGROUP_VER                              = "ab_testgroup_ver";
		public const string PARAM_BOOST_USED_IN_LEVEL                           = "boost_used_inlvl";
		public const string PARAM_BOOST_USED_BEFORE_LEVEL                       = "boost_used_beforelvl";

		public const string PARAM_BOOSTER_FRUITMIX_AND_WATERMELON               = "FruitmixWatermelon";
		public const string PARAM_BOOSTER_WATERMELON                            = "Watermelon";
		public const string PARAM_BOOSTER_PUMPKIN_AND_WATERMELON                = "PumpkinWatermelon";
		public const string PARAM_BOOSTER_MEGAGRAPEFRUIT                        = "Megagrapefruit";
		public const string PARAM_BOOSTER_VITAMIN_BOMB                          = "VitaminBomb";
		public const string PARAM_BOOSTER_RAKES                                 = "Rakes";
		public const string PARAM_BOOSTER_SWAP                                  = "Swap";

		/// <summary>
		/// The three refill and booster names end with a period, while LivesRefill does not. Any
		/// text joined onto the end of the first three appears after the dot.
		/// </summary>
		public const string PARAM_LIZARD_REFIL                                  = "LizardRefill.";
		public const string PARAM_STEP_REFIL                                    = "TurnsRefill.";
		public const string PARAM_BOOSTER                                       = "Booster.";
		public const string PARAM_REFIL_LIVES                                   = "LivesRefill";

		public const string PURCHASE_TYPE_REFILL_OF_LIVES                       = "RefillOfLives";
		public const string PURCHASE_TYPE_CONINUE_PLAYING                       = "ContinuePlaying";
		public const string PURCHASE_TYPE_BOOSTS                                = "Boosts";
	}

	/// <summary>
	/// This repeats the previous nested class member for member, with the same names and values.
	/// Because the constants are independent, a value edited in one class has to be edited in the
	/// other for the two to stay equal.
	/// </summary>
	public class PavelsBackOffice
	{
		public const string PARAM_LEVEL                                         = "level";
		public const string PARAM_COMPLETED                                     = "completed";
		public const string PARAM_COINS_SPENT                                   = "coins_spent";
		public const string PARAM_COINS_EARNED                                  = "coins_earned";
		public const string PARAM_ADS_WATCHED                                   = "rewarded_video_watched";
		public const string PARAM_ADDITIONAL_MOVES_PURCHASED                    = "admoves_purchases";
		public const string PARAM_DEPOSITS_COUNT                                = "level_deposits";
		public const string PARAM_DEPOSITOR                                     = "depositor";
		public const string PARAM_NEW_DEPOSITOR                                 = "new_depositor";
		public const string PARAM_COINS                                         = "Coins";
		public const string PARAM_DATE                                          = "Date";
		public const string PARAM_CHALLANGE_ID                                  = "challenge_id";
		public const string PARAM_DURATION                                      = "duration";
		public const string PARAM_MOVES_LEFT                                    = "moves_left";
		public const string PARAM_MOVES_LIMIT                                   = "moves_limit";
		public const string PARAM_UNUSED_STEPS_ADD                              = "unused_steps_add";
		public const string PARAM_UNUSED_STEPS_NO_ADD                           = "unused_steps_no_add";
		public const string PARAM_AB_TESTGROUP_ID                               = "ab_testgroup_id";
		public const string PARAM_AB_TESTGROUP_VER                              = "ab_testgroup_ver";
		public const string PARAM_BOOST_USED_IN_LEVEL                           = "boost_used_inlvl";
		public const string PARAM_BOOST_USED_BEFORE_LEVEL                       = "boost_used_beforelvl";

		public const string PARAM_BOOSTER_FRUITMIX_AND_WATERMELON               = "FruitmixWatermelon";
		public const string PARAM_BOOSTER_WATERMELON                            = "Watermelon";
		public const string PARAM_BOOSTER_PUMPKIN_AND_WATERMELON                = "PumpkinWatermelon";
		public const string PARAM_BOOSTER_MEGAGRAPEFRUIT                        = "Megagrapefruit";
		public const string PARAM_BOOSTER_VITAMIN_BOMB                          = "VitaminBomb";
		public const string PARAM_BOOSTER_RAKES                                 = "Rakes";
		public const string PARAM_BOOSTER_SWAP                                  = "Swap";

		public const string PARAM_LIZARD_REFIL                                  = "LizardRefill.";
		public const string PARAM_STEP_REFIL                                    = "TurnsRefill.";
		public const string PARAM_BOOSTER                                       = "Booster.";
		public const string PARAM_REFIL_LIVES                                   = "LivesRefill";

		public const string PURCHASE_TYPE_REFILL_OF_LIVES                       = "RefillOfLives";
		public const string PURCHASE_TYPE_CONINUE_PLAYING                       = "ContinuePlaying";
		public const string PURCHASE_TYPE_BOOSTS                                = "Boosts";
	}

    /// <summary>
    /// GS_REGULAR_TXN_SOURCE is the only transaction source value defined here, and it is zero.
    /// </summary>
    public const int GS_REGULAR_TXN_SOURCE                                      = 0;
    
    /// <summary>
    /// Transaction status codes run from 1 to 5 with no zero member. A status of 0 therefore
    /// matches none of these constants.
    /// </summary>
    public const int GS_TXN_STATUS_AUTHORIZED                                   = 1;        // Transaction started, purchace window opened
    public const int GS_TXN_STATUS_REFUSED                                      = 2;        // Purchace window closed, transaction canceled
    public const int GS_TXN_STATUS_CANCELED                                     = 3;        // Transaction was closed by player
    public const int GS_TXN_STATUS_PENDING                                      = 4;
    public const int GS_TXN_STATUS_ERROR                                        = 5;        // Purchase faield
    
    /// <summary>
    /// Only three payment method IDs are defined: 1, 9 and 10. The gaps between them have no
    /// constants in this class.
    /// </summary>
    public const int GS_PAYMENT_METHOD_FACEBOOK                                 = 1;
    public const int GS_PAYMENT_METHOD_GOOGLE_PLAY                              = 9;
    public const int GS_PAYMENT_METHOD_APP_STORE                                = 10;

	/// <summary>
	/// YES and NO give integer flags 1 and 0 for fields sent as numbers rather than booleans.
	/// </summary>
	public const int YES																			  = 1;
	public const int NO																			  = 0;
	
    /// <summary>
    /// Progress types run 1 to 5 in the order get, open, start, finish, claim. They are separate
    /// from the three progress status values further down.
    /// </summary>
    public const int GS_PROGRESS_TYPE_GET                                       = 1;
    public const int GS_PROGRESS_TYPE_OPEN                                      = 2;
    public const int GS_PROGRESS_TYPE_START                                     = 3;
    public const int GS_PROGRESS_TYPE_FINISH                                    = 4;
    public const int GS_PROGRESS_TYPE_CLAIM                                     = 5;

    /// <summary>
    /// Movement source types use every value from 1 to 17 exactly once. They are listed out of
    /// numeric order: 16 and 17 sit beside the level types that GetMovementSourceId returns, not
    /// after 15.
    /// </summary>
    public const int GS_MOVEMENT_SOURCE_TYPE_MAIN_LEVEL                         = 1;
	public const int GS_MOVEMENT_SOURCE_TYPE_ANIMAL_LEVEL                       = 2;
	public const int GS_MOVEMENT_SOURCE_TYPE_TRAINING_LEVEL                     = 16;
	public const int GS_MOVEMENT_SOURCE_TYPE_BUSSINES_LEVEL                     = 17;
	public const int GS_MOVEMENT_SOURCE_TYPE_QUEST                              = 3;
	public const int GS_MOVEMENT_SOURCE_TYPE_LOCATION                           = 4;
	public const int GS_MOVEMENT_SOURCE_TYPE_STORE                              = 5;
    public const int GS_MOVEMENT_SOURCE_TYPE_SOCIAL_INVITE                      = 6;
    public const int GS_MOVEMENT_SOURCE_TYPE_FRIENDS_EXCHANGE                   = 7;
    public const int GS_MOVEMENT_SOURCE_TYPE_SOCIAL_PROFILE                     = 8;
    public const int GS_MOVEMENT_SOURCE_TYPE_LOGIN_BONUS                        = 9;
    public const int GS_MOVEMENT_SOURCE_TYPE_COLLELCT                           = 10;
    public const int GS_MOVEMENT_SOURCE_TYPE_TUTORIAL                           = 11;
    public const int GS_MOVEMENT_SOURCE_TYPE_TIMER                              = 12;
    public const int GS_MOVEMENT_SOURCE_TYPE_REWARDED_VIDEO_LOCATION            = 13;
    public const int GS_MOVEMENT_SOURCE_TYPE_REWARDED_VIDEO_LEVEL               = 14;
    public const int GS_MOVEMENT_SOURCE_TYPE_REWARDED_VIDEO_LIVES               = 15;
    
    /// <summary>
    /// Product action IDs are sparse: 1, 3, 5, 6, 8 and 15. Values between them have no constant
    /// here.
    /// </summary>
    public const int GS_PRODUCT_ACTION_RECEIVE                                  = 1;
    public const int GS_PRODUCT_ACTION_BUY                                      = 3;
    public const int GS_PRODUCT_ACTION_SEND                                     = 5;
    public const int GS_PRODUCT_ACTION_ACTIVATE                                 = 6;
    public const int GS_PRODUCT_ACTION_RECEIVED_AS_REWARD                       = 8;
    public const int GS_PRODUCT_ACTION_RECEIVED_FROM_TRANSACTION                = 15;
    
    /// <summary>
    /// Product names and the ID group after them are listed in the same order. Each name pairs with
    /// the ID constant that has the same stem plus _ID; for example, Keys pairs with 4.
    /// </summary>
    public const string GS_PRODUCT_GOLD                                         = "Gold";
    public const string GS_PRODUCT_LIVES                                        = "Lives";
    public const string GS_PRODUCT_PICTURES                                     = "Pictures";
    public const string GS_PRODUCT_KEYS                                         = "Keys";
    public const string GS_PRODUCT_MOVES                                        = "Moves";
    public const string GS_PRODUCT_RAKES                                        = "Rakes";
    public const string GS_PRODUCT_SWITCHERS                                    = "Switchers";
    public const string GS_PRODUCT_BOOSTER_TWO_BOMBS                            = "BoosterTwoBombs";
    public const string GS_PRODUCT_BOOSTER_LIGHTING                             = "BoosterLightning";
    public const string GS_PRODUCT_BOOSTER_DYNAMITE_AND_LIGHTING                = "BoosterDynamiteAndLightning";
    public const string GS_PRODUCT_BOOSTER_HAMMER                               = "BoosterHammer";
    public const string GS_PRODUCT_FOOD                                         = "Food";
    public const string GS_PRODUCT_MATERIALS                                    = "Materials";
    public const string GS_PRODUCT_TIMEBOOSTER                                  = "TimeBooster";
    public const string GS_PRODUCT_FOODCART                                     = "FoodCart";

    /// <summary>
    /// Product IDs run 1 to 15 with no gaps. The helpers below return these IDs together with their
    /// matching names, so an ID and its name should always change as a pair.
    /// </summary>
    public const int GS_PRODUCT_GOLD_ID                                         = 1;
    public const int GS_PRODUCT_LIVES_ID                                        = 2;
    public const int GS_PRODUCT_PICTURES_ID                                     = 3;
    public const int GS_PRODUCT_KEYS_ID                                         = 4;
    public const int GS_PRODUCT_MOVES_ID                                        = 5;
    public const int GS_PRODUCT_RAKES_ID                                        = 6;
    public const int GS_PRODUCT_SWITCHERS_ID                                    = 7;
    public const int GS_PRODUCT_BOOSTER_TWO_BOMBS_ID                            = 8;
    public const int GS_PRODUCT_BOOSTER_LIGHTING_ID                             = 9;
    public const int GS_PRODUCT_BOOSTER_DYNAMITE_AND_LIGHTING_ID                = 10;
    public const int GS_PRODUCT_BOOSTER_HAMMER_ID                               = 11;
    public const int GS_PRODUCT_FOOD_ID                                         = 12;
    public const int GS_PRODUCT_MATERIALS_ID                                    = 13;
    public const int GS_PRODUCT_TIMEBOOSTER_ID                                  = 14;
    public const int GS_PRODUCT_FOODCART_ID                                     = 15;

    /// <summary>
    /// Progress status uses 1 for success, 2 for failure and 3 for abort.
    /// </summary>
    public const int GS_PROGRESS_STATUS_SUCCESS                                 = 1;
    public const int GS_PROGRESS_STATUS_FAILURE                                 = 2;
    public const int GS_PROGRESS_STATUS_ABORT                                   = 3;
    
    //levels
    public const int GS_LEVEL_TYPE_ID_MAIN                                      = 8;
    /// <summary>
    /// Level type IDs run 8 to 11, with MAIN at 8, and are the values GetLevelTypeId returns. They
    /// overlap numerically with category and product IDs, so a number alone doesn't show which set
    /// it belongs to.
    /// </summary>
    public const int GS_LEVEL_TYPE_ID_ANIMAL                                    = 9;
    public const int GS_LEVEL_TYPE_ID_TRAINING                                  = 10;
    public const int GS_LEVEL_TYPE_ID_BUSSINES                                  = 11;
    
    /// <summary>
    /// Maps a reward object to a product ID and name pair by testing its runtime type in order:
    /// coins, then booster, then either lives refill type. Because is also matches subclasses, a
    /// type derived from one of these reward classes maps the same way. A null reward or any other
    /// reward type matches no branch and returns id 0 with an empty name.
    /// </summary>
    public static KeyValuePair<int, string> GetProductByReward(BaseReward reward)
    {
        // The defaults stay in place when no branch matches. They are what callers receive for an
        // unmapped reward.
        var id = 0;
        var name = string.Empty;
		if (reward is CoinsReward)
		{
            id = GS_PRODUCT_GOLD_ID;
            name = GS_PRODUCT_GOLD;
		}
		else if (reward is BoosterReward)
		{
			// The as cast cannot return null here, because the surrounding is check has already
			// passed.
			var booster = reward as BoosterReward;

            // Booster rewards get their ID from the booster type, not the reward class. For
            // example, a booster reward of type Hammer gives 11 and BoosterHammer, and a booster
            // type not listed in GetProductByBooster gives 0 and an empty name.
            var booster_info = GetProductByBooster(booster.GetBoosterType());
            id = booster_info.Key;
            name = booster_info.Value;
		}      
        else if (reward is LivesRefillReward || 
                 reward is OneLiveRefillReward)
        {
            // Both the full refill and the single-life refill report the same Lives product, ID 2,
            // so the product alone doesn't show which kind of refill it was.
            id = GS_PRODUCT_LIVES_ID;
            name = GS_PRODUCT_LIVES;
        }
        
        // A new pair is built from the two locals rather than returned from inside each branch, so
        // every path shares the same fallback values.
        return new KeyValuePair<int, string>(id, name);
    }
    
    /// <summary>
    /// Converts a Match3 level type into a movement source type. Additional gives 2, Training gives
    /// 16 and Business gives 17.
    /// </summary>
    public static int GetMovementSourceId(Match3Type type)
    {
        switch(type)
        {
            case Match3Type.Additional:
                return AnalyticsConstants.GS_MOVEMENT_SOURCE_TYPE_ANIMAL_LEVEL;
            case Match3Type.Training:
                return AnalyticsConstants.GS_MOVEMENT_SOURCE_TYPE_TRAINING_LEVEL;
            case Match3Type.Business:
                return AnalyticsConstants.GS_MOVEMENT_SOURCE_TYPE_BUSSINES_LEVEL;
            // Every other Match3Type value, including any added to the enum later, falls to the
            // main level source, 1, rather than raising an error.
            default:
                return AnalyticsConstants.GS_MOVEMENT_SOURCE_TYPE_MAIN_LEVEL;
        }
    }
    
    /// <summary>
    /// Maps four booster types to their product ID and name. Any other booster type skips every
    /// case and returns id 0 with an empty name. The Rakes and Switchers products, though defined,
    /// are not returned by this switch.
    /// </summary>
    public static KeyValuePair<int, string> GetProductByBooster(BoosterType boosterType)
    {
        var id = 0;
        var name = string.Empty;
        // Each case sets both fields before break, so a returned pair always has an ID and a name
        // from the same product.
        switch(boosterType)
        {
            case BoosterType.Hammer:
                id = GS_PRODUCT_BOOSTER_HAMMER_ID;
                name = GS_PRODUCT_BOOSTER_HAMMER;
                break;
            case BoosterType.TwoBombs:
                id = GS_PRODUCT_BOOSTER_TWO_BOMBS_ID;
                name = GS_PRODUCT_BOOSTER_TWO_BOMBS; 
                break;
            case BoosterType.Lightning:
                id = GS_PRODUCT_BOOSTER_LIGHTING_ID;
                name = GS_PRODUCT_BOOSTER_LIGHTING;
                break;
            case BoosterType.DynamiteAndLightning:
                id = GS_PRODUCT_BOOSTER_DYNAMITE_AND_LIGHTING_ID;
                name = GS_PRODUCT_BOOSTER_DYNAMITE_AND_LIGHTING;
                break;
        }
        
        // The second semicolon is an empty statement and has no effect on the result.
        return new KeyValuePair<int, string>(id, name);;
    }
    
    /// <summary>
    /// Maps a soft currency type to a product. Coins gives 1 and Gold, Stars gives 4 and Keys, and
    /// Materials gives 13 and Materials.
    /// </summary>
    public static KeyValuePair<int, string> GetProductByCurrency(SoftCurrencyType type)
    {
        var id = 0;
        var name = string.Empty;
		// Any currency type without a case leaves the defaults in place, so the caller gets id 0
		// with an empty name instead of an exception.
		switch(type)
		{
			case SoftCurrencyType.Coins:
                id = GS_PRODUCT_GOLD_ID;
                name = GS_PRODUCT_GOLD;
                break;
            // Stars are reported as the Keys product, ID 4, not as a product named Stars; none is
            // defined in this class.
            case SoftCurrencyType.Stars:
                id = GS_PRODUCT_KEYS_ID;
                name = GS_PRODUCT_KEYS;
                break;
            case SoftCurrencyType.Materials:
                id = GS_PRODUCT_MATERIALS_ID;
                name = GS_PRODUCT_MATERIALS;
                break;
		}
        
        // As in GetProductByBooster, the extra semicolon is an empty statement and does not change
        // what is returned.
        return new KeyValuePair<int, string>(id, name);;
    }
    
    /// <summary>
    /// Converts a Match3 level type into the level type ID range, while GetMovementSourceId uses
    /// the movement source numbering for the same input. For example, Training gives 10 here but 16
    /// there.
    /// </summary>
    public static int GetLevelTypeId(Match3Type type)
    {
        switch(type)
        {
        case Match3Type.Additional:
            return GS_LEVEL_TYPE_ID_ANIMAL;
        case Match3Type.Training:
            return GS_LEVEL_TYPE_ID_TRAINING;
        case Match3Type.Business:
            return GS_LEVEL_TYPE_ID_BUSSINES;
        // Unlisted Match3Type values map to MAIN, 8, the same fallback rule GetMovementSourceId
        // uses with its own main-level value.
        default:
            return GS_LEVEL_TYPE_ID_MAIN;
        }
    }
}
