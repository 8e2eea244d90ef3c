/*
 * Collects per-attempt match-3 statistics in one scene object. StartMatch3 snapshots the level
 * identity, limits, goals and tile probabilities. The On* hooks accumulate booster use, purchases
 * and help prompts during play. EndMatch3 pulls the final results and purchase totals, fires the
 * attempt and milestone events, and then clears everything. The sender classes read these public
 * fields through Instance while EndMatch3 runs, so every report must happen before the closing
 * ResetValues. Init creates the collections and subscribes to the game controller's soft reset,
 * which also clears the state, and OnDisable removes that subscription.
 */
using Assets.Scripts.Core;
using Assets.Scripts.Quests;
using Match3Engine;
using System.Collections.Generic;

namespace Assets.Scripts.Analytics.Addition
{
    public class LevelAttempsAnalyticsObject : MonoSingleton<LevelAttempsAnalyticsObject>
    {
        public int bundleVersion;
        public int levelVersion;
        public string abGroupName;
        public bool isTutorial;
        public Match3Type match3Type;
        public string questPackName;
        public string questName;
        public int levelId;
        public string levelGUID;
        public int balloonBoughtAmount;
        public List<CollectingTask> goals;
        public int stepsLimit;
        public int stepPurchasesCount;
        public int unusedSteps;
        public int xBoosterCount;
        public float xBoosterSpeed;
        public bool challengeCompleted;
        public bool completed;
        public int coinsSpent { get; private set; }
        public int coinsValue;
        public int currencyReward;
        public Dictionary<BoosterType, int> boostersUsage;
        public Dictionary<BoosterType, int> boostersBought;
        public BoosterType NoobHelpId;
        /// <summary>
        /// Help-offer state sent as noob_is_show: -1 until something happens in this attempt, 0
        /// after OnNoobHelpShowed, 1 after OnNoobHelpBought.
        /// </summary>
        public int isNoobHelpShowed = -1;
        public bool newDepositor { get; private set; }
        public float gross { get; private set; }
        public int depositsCount { get; private set; }
        /// <summary>
        /// Maps a tile number to the probability value of the level's first fruit entry with that
        /// number; StartMatch3 fills it once per attempt.
        /// </summary>
        public Dictionary<int,int> tilesRatio = new Dictionary<int,int>();

        protected override void Init()
        {
            base.Init();

            boostersUsage = new Dictionary<BoosterType, int>();
            boostersBought = new Dictionary<BoosterType, int>();
            goals = new List<CollectingTask>();
            tilesRatio = new Dictionary<int, int>();
            // Subscribes only when a GameController already exists; if Init runs before one is
            // created, soft resets do not reach this object.
            if (MonoSingleton<GameController>.HasInstance)
                MonoSingleton<GameController>.Instance.OnSoftReset += SoftReset;
        }

        protected void OnDisable()
        {
            // Removes the same handler, so a disabled object is no longer called on soft reset.
            if (MonoSingleton<GameController>.HasInstance)
            {
                MonoSingleton<GameController>.Instance.OnSoftReset -= SoftReset;
            }
        }

        protected void SoftReset()
        {
            ResetValues();
        }

        /// <summary>
        /// Returns every field to its default. Collections are cleared rather than reallocated, so
        /// Init must have run first. abGroupName goes back to "none", the same value StartMatch3
        /// uses when no A/B group is active.
        /// </summary>
        public void ResetValues()
        {
            bundleVersion = 0;
            levelVersion = 0;
            abGroupName = "none";
            match3Type = Match3Type.Default;
            isTutorial = false;
            questPackName = string.Empty;
            questName = string.Empty;
            levelId = 0;
            levelGUID = string.Empty;
            goals.Clear();
            stepsLimit = 0;
            stepPurchasesCount = 0;
            unusedSteps = 0;
            xBoosterCount = 0;
            xBoosterSpeed = 0;
            balloonBoughtAmount = 0;
            challengeCompleted = false;
            completed = false;
            coinsSpent = 0;
            newDepositor = false;
            gross = 0;
            depositsCount = 0;
            coinsValue = 0;
            currencyReward = 0;
            boostersUsage.Clear();
            boostersBought.Clear();
            NoobHelpId = BoosterType.NONE;
            isNoobHelpShowed = -1;
            tilesRatio.Clear();
        }

        /// <summary>
        /// Counts one use per call and adds that booster's configured price to coinsValue, so
        /// coinsValue reflects the coin worth of boosters used whether or not they were bought in
        /// this attempt. Needs GameController.Instance.
        /// </summary>
        public void OnUseBooster(BoosterType boosterType)
        {
            if (boostersUsage.ContainsKey(boosterType))
            {
                boostersUsage[boosterType] += 1;
            }
            else
            {
                boostersUsage.Add(boosterType, 1);
            }
            coinsValue += GameController.Instance.BoostersSettings.GetBoosterPrice(boosterType);
        }

        /// <summary>
        /// Adds the price to coinsSpent and boosterCount units to the bought tally; buying Hammer
        /// twice at 100 gives coinsSpent 200 and boostersBought[Hammer] 6. Unlike the refill and
        /// balloon hooks, it leaves coinsValue unchanged.
        /// </summary>
        public void OnBuyBooster(int price, BoosterType type, int boosterCount = 3)
        {
            coinsSpent += price;
            if (boostersBought.ContainsKey(type))
            {
                boostersBought[type] += boosterCount;
            }
            else
            {
                boostersBought.Add(type, boosterCount);
            }
        }

        public void OnNoobHelpShowed(BoosterType type)
        {
            isNoobHelpShowed = 0;
            NoobHelpId = type;
        }

        public void OnNoobHelpBought()
        {
            isNoobHelpShowed = 1;
        }

        /// <summary>
        /// A turns refill counts as one step purchase, and its price goes into both coinsSpent and
        /// coinsValue.
        /// </summary>
        public void OnTurnsRefill(GameSettings.DealForFail deal)
        {
            stepPurchasesCount++;
            coinsSpent += deal.price;
            coinsValue += deal.price;
        }

        public void OnBalloonBought(int price)
        {
            balloonBoughtAmount++;
            coinsSpent += price;
            coinsValue += price;
        }

        /// <summary>
        /// xBoosterCount counts every call, while xBoosterSpeed keeps only the latest bottle's
        /// MaxLiquid.
        /// </summary>
        public void OnXBooster(EnergyBottle bottle)
        {
            xBoosterCount++;
            xBoosterSpeed = bottle.MaxLiquid;
        }

        /// <summary>
        /// Runs at level start, after LevelLoadController has loaded the level balance and field
        /// data and SessionAssistant.logic is set. Returns silently with no GameController, but
        /// throws InvalidOperationException when no LevelLoadController instance exists or the
        /// logic is not a CollectLevelLogic; fields set before the throw stay filled.
        /// </summary>
        public void StartMatch3()
        {
            if (!MonoSingleton<GameController>.HasInstance)
                return;
            bundleVersion = ResourceManager.GetGeneralSettings().MajorBundleVersionInt;
            levelVersion = LevelLoadController.currLevelBalance.levelVersion;
            // An A/B group is recorded only when the id is non-empty and a variant is also set.
            if (!string.IsNullOrEmpty(LevelLoadController.ABGroupId) && LevelLoadController.ABVariant != null)
            {
                abGroupName = LevelLoadController.ABGroupId;
            }
            else
            {
                abGroupName = "none";
            }

            if (MonoSingleton<LevelLoadController>.HasInstance)
            {
                match3Type = LevelLoadController.Match3Type;
                questName = LevelLoadController.QuestId;
                questPackName = QuestSystem.Instance.GetQuestByName(LevelLoadController.QuestId).AnimalAreaPack.Id;
                levelId = LevelLoadController.LevelNumber;
                levelGUID = LevelLoadController.GetFileName(levelId, questName);
                stepsLimit = LevelLoadController.currLevelBalance.steps;
            }
            else
            {
                throw new System.InvalidOperationException();
            }

            CollectLevelLogic logic = SessionAssistant.logic as CollectLevelLogic;

            if (logic)
            {
                goals = logic.GetMainTaskList();
            }
            else
            {
                throw new System.InvalidOperationException();
            }

            Match3Level.Fruit[] fruits = LevelLoadController.currFieldData.fruits;
            // The first entry wins for a repeated tile number: fruits {1, 30} then {1, 50} leave
            // tilesRatio[1] = 30. The map is cleared only by ResetValues, so a second StartMatch3
            // without EndMatch3 keeps earlier entries.
            for (int i = 0; i < fruits.Length; i++)
            {
                if (!tilesRatio.ContainsKey(fruits[i].num))
                {
                    tilesRatio.Add(fruits[i].num, fruits[i].probability);
                }
            }

            challengeCompleted = false;
        }

        /// <summary>
        /// Closes the attempt. The senders below read the Instance fields, so they must run before
        /// the ResetValues at the end.
        /// </summary>
        public void EndMatch3(bool isCompleted)
        {
            completed = isCompleted;

            if (MonoSingleton<LevelLoadController>.HasInstance)
            {
                // Remaining moves are recorded only on failure; a completed attempt reports
                // unusedSteps as 0, the value left by the last reset.
                if (!isCompleted)
                {
                    unusedSteps = SessionAssistant.logic.MovesCount;
                }

                currencyReward = SessionAssistant.logic.СollectedCoinsCount;
            }

            gross = StorageController.Instance.IAPHistory.Gross;
            // The reported deposits are those made during the level plus those made before it.
            depositsCount = StorageController.Instance.IAPHistory.DepositsOnLvl + StorageController.Instance.IAPHistory.DepositsBeforeLevel;

            DorneroEventsSender.LevelAttemps();
            DorneroEventsSender.LevelSetup();
            DevToDevEventsSender.LevelAttemps();
            DevToDevEventsSender.LevelDeposits();

            // Divides the time since first entry by 3600 and then by 24. Taking the difference in
            // seconds, anything under 86400 yields a value below 1 and counts as the first day.
            // Only the 19-level milestone uses this.
            bool is_first_day = ((DateTimeUtils.GetCurrentTime() - StorageController.Instance.data.analyticsData.analyticsStats.firstEntryTime) / 3600 / 24) < 1;

            #region Analytics:Track Tutorial Complete confirm
            if (isCompleted)
            {
                // Milestones compare the stored completed-level count at the moment EndMatch3 runs
                // for exact equality. Each fires only on the completion where that count equals
                // 14, 19 or 39.
                if (StorageController.Instance.Progress.AllCompletedM3Levels == 14)
                {
                    TrackerEventSender.CompleteTutorial();
                    AdjustEventsSender.CompleteTutorial();
                }
            }

            if (isCompleted)
            {
                if (StorageController.Instance.Progress.AllCompletedM3Levels == 19)
                {
                    if (is_first_day == true)
                    {
                        TrackerEventSender.ReachedLvl20();
                        AdjustEventsSender.ReachedLvl20();
                    }
                }
            }

            if (isCompleted)
            {
                if (StorageController.Instance.Progress.AllCompletedM3Levels == 39)
                {
                    TrackerEventSender.ReachedLvl40();
                    AdjustEventsSender.ReachedLvl40();
                }
            }
            #endregion

            // Only a success sends the reward and coins-received events, using the level file name
            // as the source id and currencyReward as the amount.
            if (isCompleted == true)
            {
                CommonEventsSender.Reward("coins", "match3", LevelLoadController.GetFileName(levelId, questName), levelId, currencyReward);
                CommonEventsSender.CoinsReceived("match3", LevelLoadController.GetFileName(levelId, questName), currencyReward);
            }

            ResetValues();
        }
    }
}
