/*
 * Holds everything saved for the player and converts between runtime and serialized forms.
 * Currency lives in a non-serialized dictionary keyed by the int value of SoftCurrencyType; Update
 * copies it into the serialized Currencys list before a save, and Apply copies the list back after
 * a load. The constructor seeds defaults from game, currency and match3 settings. Apply also
 * widens the Boosters array when BoosterType has gained values. Match3 level records and
 * window-show flags are found by key and created on demand.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Class which describes game player
/// Contains all the data of the player need for save/load
/// </summary>
[Serializable]
public class ProgressData : BaseData {
    /// <summary>
    /// Current the number of lives the player
    /// </summary>
    public int  Hearts;

    /// <summary>
    /// Contains data about match3-level which player has
    /// </summary>
    public List<AdditionalMatch3Data> additionalMatch3Levels = new List<AdditionalMatch3Data>();

    /// <summary>
    /// The last match3 level which player started
    /// </summary>
    [Obsolete("Match3Level is deprecated")]
    public int  Match3Level;

    /// <summary>
    /// Last level of the match3
    /// </summary>
    [Obsolete("Match3Level is deprecated")]
    public bool Match3LevelStarted;

    /// <summary>
    /// The identifier of the current match3 level
    /// </summary>
    public string Match3Key;
    public int AllCompletedM3Levels;
    public bool WaitingForNextHeart;

    /// <summary>
    /// Time in the second when the next heart will recovered
    /// </summary>
    public int  NextHeartRecoveryTime;

    /// <summary>
    /// The last save time
    /// </summary>
    public int  SaveTime;
    public int  WinningStreak;
    public int  LosingStreak;
    public bool UsedMessegesEver;

    /// <summary>
    /// Indexed by the int value of BoosterType; the constructor sizes it to the enum and Apply
    /// widens shorter saved arrays, so GetBooster and AddBooster can index any defined type.
    /// </summary>
    public int[] Boosters = new int[0];
    public int[] BoostsUsedCounter = new int[0];

    public int InviteFriendsAttemtsCount;
    public int LastLevelWithInviteFriends;

    public int  LastLevelWithFacebookReminder;
    public int  FacebookReminderAttemtsCount;
    public int  LevelsInRowWithOutFail;

    /// <summary>
    /// Last match3 level that player has completed
    /// </summary>
    public int  LastLevelCompleted;

    /// <summary>
    /// The last time he was updated bonus by login time
    /// </summary>
    public int  LastTimeUpdatedDailyBonus;
    public int  DailyBonusCounter;

    /// <summary>
    /// For badge stars. Amount of completed level for this new period.
    /// </summary>
    public int CompleteLevelsBadge;
    /// <summary>
    /// For badge stars. First time player come to our game.
    /// </summary>
    public int FirstTimeOpenGame;
    /// <summary>
    /// For badge stars. Last day we gave award.
    /// </summary>
    public int LastTimeUpdatedBadge;
    public int BadgeLevelCounter;

    public int InfinityLivesStartTime;
    public int InfinityLivesFinishTime;
    public bool IsUserPayBadge;
    public bool EverLoginToFacebook;
    public bool GiveFBGift;
    public bool EverRatedUs;
    public bool EverFollowUs;

    /// <summary>
    /// Says that player already had been an old player
    /// </summary>
    public bool IsSecRacoon;

    /// <summary>
    /// The list of scheduled fue messages
    /// </summary>
    public List<string> ScheduledFUEs = new List<string>();
    public List<AchievementData> CompletedAchievements = new List<AchievementData>();

    [NonSerialized] public Dictionary<int, int> Currency = new Dictionary<int, int>();
    [SerializeField] List<CurrencyData> Currencys = new List<CurrencyData>();

    /// <summary>
    /// Searched by window id in GetWindowsInfo and SetShowWindowsInfo, which keeps one entry per
    /// id.
    /// </summary>
    [SerializeField] private List<ShowWindowsInfo> ShowWindowsData = new List<ShowWindowsInfo>();

    public string ServerLogs;

    public int BuildNumber;

    public string showWindowsData;

    public string syncValue;

    public string did;

    public DevToDev devToDev;

    [Serializable]
    public struct AchievementData {
        public SocialServices.AchievementIds id;
        public bool value;
    }

    [Serializable]
    public struct DevToDev {
        public int lastSaveTime;
        public int coinsSpent;
    }

    [Serializable]
    public struct CurrencyData {
        public SoftCurrencyType type;
        public int value;
    }

    /// <summary>
    /// Last time of save descripbes by split seconds from 1970
    /// </summary>
    public long LastSaveDate { get; set; }

    public ProgressData() {
        Hearts = ResourceManager.GetGameSettings().maxHearts;
        BuildNumber = ResourceManager.GetGeneralSettings().GetBuildNumber();
        Boosters = new int[Enum.GetValues(typeof(BoosterType)).Length];
        BoostsUsedCounter = new int[Enum.GetValues(typeof(BoosterType)).Length];
        SaveTime = DateTimeUtils.GetCurrentTime();
        devToDev = new DevToDev();

        var currencySettings = ResourceManager.GetCurrencySettings();

        foreach (CurrencySettings.CurrencySettingsItem item in currencySettings.availableCurrency) {
            Currency.Add((int) item.type, item.startValue);
        }

        var match3Settings = ResourceManager.GetMatch3Settings();
        // additionalMatch3Levels is still empty here, so the Find only skips a settings entry
        // whose type and key repeat an earlier one; copies are stored, not the settings objects.
        foreach (AdditionalMatch3Data match3 in match3Settings.match3List) {
            AdditionalMatch3Data find = additionalMatch3Levels.Find(x => x.t == match3.t && x.key == match3.key);
            if (find == null) {
                var data = new AdditionalMatch3Data { key = match3.key, t = match3.t, l = match3.l };
                additionalMatch3Levels.Add(data);
            }
        }
    }

    public void SpendDevToDevCoins(int coins) {
        devToDev.coinsSpent += coins;
    }

    public void ResetDevToDevStats() {
        devToDev.coinsSpent = 0;
        devToDev.lastSaveTime = 0;
    }

    public void UpdateSyncValue() {
        // Unity's integer Random.Range excludes the upper bound, so the value runs from
        // Int32.MinValue to Int32.MaxValue - 1 and is kept as a string.
        syncValue = UnityEngine.Random.Range(Int32.MinValue, Int32.MaxValue).ToString();
    }

    public AdditionalMatch3Data GetMatch3Data(string key) {
        // Matches on key only, so when one key exists under several Match3Type values the first
        // stored record is returned; null when none matches.
        return additionalMatch3Levels.Find(x => x.key == key);
    }

    public AdditionalMatch3Data GetMatch3Data(string key, Match3Engine.Match3Type type) {
        AdditionalMatch3Data found = additionalMatch3Levels.Find(x => x.key == key && x.t == type);
        if (found == null) {
            // An unknown key and type yields a new record at level 1; it is stored only when no
            // test-play level is active, so during test play each call returns a fresh unsaved
            // record.
            found = new AdditionalMatch3Data {
                key = key,
                l = 1,
                t = type
            };
            if (!(MonoSingleton<TestFunctionality>.HasInstance && MonoSingleton<TestFunctionality>.Instance.isUseTestPlayLevel)) {
                additionalMatch3Levels.Add(found);
            }
        }
        return found;
    }

    /// <summary>
    /// Called before saving: stamps build number, save time and device id, then rebuilds Currencys
    /// from scratch so it matches the dictionary exactly.
    /// </summary>
    public override void Update() {
        BuildNumber = ResourceManager.GetGeneralSettings().GetBuildNumber();
        SaveTime = DateTimeUtils.GetCurrentTime();
        this.did = AppUtils.GetDeviceId();

        Currencys.Clear();
        foreach (var pair in Currency) {
            Currencys.Add(new CurrencyData {
                type = (SoftCurrencyType) pair.Key,
                value = pair.Value
            });
        }
    }

    public override void Apply() {
        base.Apply();

        // Example: a save made with 3 booster types, loaded after BoosterType grows to 5, becomes
        // [a, b, c, 0, 0]; longer arrays are kept as they are.
        if (this.Boosters.Length < Enum.GetValues(typeof(BoosterType)).Length) {
            int[] boosters = new int[Enum.GetValues(typeof(BoosterType)).Length];
            this.Boosters.CopyTo(boosters, 0);
            this.Boosters = boosters;
        }

        for (int i = 0; i < Currencys.Count; ++i) {
            SoftCurrencyType type = Currencys[i].type;
            var currencySettings = ResourceManager.GetCurrencySettings();
            // Only types whose currency settings entry has a sprite are restored from the saved
            // list; the rest keep whatever Currency already holds.
            if (currencySettings.availableCurrency.Find(x => x.type == type).sprite != null) {
                SetAndAddCurrency(Currencys[i].value, Currencys[i].type);
            }
        }
    }

    public int Materials {
        get {
            return GetCurrency(SoftCurrencyType.Materials);
        }
    }

    public int Stars {
        get { return GetCurrency(SoftCurrencyType.Stars); }
    }

    public int Coins {
        get { return GetCurrency(SoftCurrencyType.Coins); }
    }

    /// <summary>
    /// Reads Currencys without changing Currency, so the result is the coin value last stored
    /// there by Update or a load; without a stored entry the current value is returned.
    /// </summary>
    public int SavedCoins {
        get {
            foreach (var data in Currencys) {
                if (data.type == SoftCurrencyType.Coins) {
                    return data.value;
                }
            }
            return GetCurrency(SoftCurrencyType.Coins);
        }
    }

    public int[] GetBoosters() {
        return this.Boosters;
    }

    public bool HasAnyBooster() {
        return Boosters.Any(x => x > 0);
    }

    /// <summary>
    /// Returns amount of booster by type
    /// </summary>
    /// <param name="type">Type of the booster</param>
    /// <returns>Amount of booster by type</returns>
    public int GetBooster(BoosterType type) {
        return Boosters[(int) type];
    }

    /// <summary>
    /// Adds booster
    /// </summary>
    public int AddBooster(BoosterType type, int value) {
        // Returns the new total; a negative value subtracts and is not checked against zero.
        return Boosters[(int) type] += value;
    }

    public bool HasCurrency(SoftCurrencyType type = SoftCurrencyType.Stars) {
        return Currency.ContainsKey((int) type);
    }

    /// <summary>
    /// Returns the amount of star which player has
    /// </summary>
    public int GetCurrency(SoftCurrencyType type = SoftCurrencyType.Stars) {
        // Throws KeyNotFoundException for a type never added; HasCurrency checks first, and
        // AddCurrency has the same requirement.
        return Currency[(int) type];
    }

    public void AddCurrency(int value, SoftCurrencyType type = SoftCurrencyType.Stars) {
        Currency[(int) type] = Currency[(int) type] + value;
    }

    /// <summary>
    /// Sets the amount of star
    /// </summary>
    public void SetCurrency(int value, SoftCurrencyType type = SoftCurrencyType.Stars) {
        Currency[(int) type] = value;
    }

    /// <summary>
    /// Adds the type when missing, otherwise overwrites; Apply uses it so saved types missing from
    /// the constructor's start list still load.
    /// </summary>
    public void SetAndAddCurrency(int value, SoftCurrencyType type = SoftCurrencyType.Stars) {
        if (!HasCurrency(type)) {
            Currency.Add((int) type, value);
            return;
        }
        SetCurrency(value, type);
    }

    /// <summary>
    /// Returns the stored instance itself, so changing its fields changes what is saved; null for
    /// an unknown id.
    /// </summary>
    public ShowWindowsInfo GetWindowsInfo(string windowId) {
        foreach(var info in ShowWindowsData) {
            if(info.id == windowId) {
                return info;
            }
        }
        return null;
    }

    /// <summary>
    /// An entry with the same id keeps its own object and takes isNeed and level from info;
    /// otherwise info itself is stored.
    /// </summary>
    public void SetShowWindowsInfo(ShowWindowsInfo info) {
        foreach(var i in ShowWindowsData) {
            if(i.id == info.id) {
                i.isNeed = info.isNeed;
                i.level = info.level;
                return;
            }
        }
        ShowWindowsData.Add(info);
    }

    [Serializable]
    public class ShowWindowsInfo {
        public bool isNeed;
        public string id;
        public int level;
    }
}
