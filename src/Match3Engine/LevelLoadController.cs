/*
 * Keeps static state for the current match-3 level (type, quest key, level number, file name, A/B
 * group) and turns it into a playable field. A level number and quest key are resolved through the
 * levels-balance XML to a file name. That name may be swapped for a randomly chosen A/B variant,
 * and the file is then loaded from asset bundles into currFieldData. LoadLevel(FieldData) builds
 * the Field, refills ChipSet and starts the session. A separate creator path reads and writes
 * "st###" XML files in the streaming assets folder. SetLevelKeys, or the individual setters, must
 * run before LoadLevel(int) so that GetFieldData sees the right type and key.
 */
using System;
using System.Threading;
using Assets.Scripts.Core;
using Match3Engine.Creator;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Match3Engine
{
	public class LevelLoadController : MonoSingleton<LevelLoadController>
	{
		public static event Action OnMatch3TypeChanged
		{
			// Lock-free subscribe: the CAS loop builds the combined delegate from a snapshot and
			// stores it only if the field still holds that snapshot. Otherwise it retries with the
			// value another thread wrote, so concurrent adds are not lost.
			add
			{
				Action action = LevelLoadController.onMatch3TypeChanged;
				Action action2;
                do
                {
                    action2 = action;
                    action = Interlocked.CompareExchange(ref LevelLoadController.onMatch3TypeChanged, (Action)Delegate.Combine(action2, value), action);
                } while (action != action2);
            }
			// Same compare-and-swap retry loop as add, but removing the handler from the snapshot.
			remove
			{
				Action action = LevelLoadController.onMatch3TypeChanged;
				Action action2;
                do
                {
                    action2 = action;
                    action = Interlocked.CompareExchange(ref LevelLoadController.onMatch3TypeChanged, (Action)Delegate.Remove(action2, value), action);
                } while (action != action2);
            }
		}

		/// <summary>
		/// Read by GetFieldData, GetCreatorFieldData and SaveLevelBalanceData to choose the folder
		/// and the balance group. Only SetMatch3Type raises OnMatch3TypeChanged.
		/// </summary>
		public static Match3Type Match3Type { get; protected set; }

		public static event Action OnMatch3KeyChenged
		{
			// Same lock-free compare-and-swap subscription as OnMatch3TypeChanged, on the
			// key-changed delegate.
			add
			{
				var action = LevelLoadController.onMatch3KeyChanged;
				Action action2;
                do
                {
                    action2 = action;
                    action = Interlocked.CompareExchange(ref LevelLoadController.onMatch3KeyChanged, (Action)Delegate.Combine(action2, value), action);
                } while (action != action2);
            }
			remove
			{
				var action = LevelLoadController.onMatch3KeyChanged;
				Action action2;
                do
                {
                    action2 = action;
                    action = Interlocked.CompareExchange(ref LevelLoadController.onMatch3KeyChanged, (Action)Delegate.Remove(action2, value), action);
                } while (action != action2);
            }
		}

		public static string QuestId { get; protected set; }

		public static int LevelNumber { get; protected set; }

		public static string LevelFileName { get; protected set; }

		public static string ABGroupId { get; protected set; }

		public static void SetForceTestABGroupId(string value)
        {
            LevelLoadController.ForceTestABGroupId = value;
        }

		public static LevelLoadController.ABTestVariant ABVariant { get; protected set; }

		/// <summary>
		/// Set by LoadLevel(int) and by the creator branch of Start; LoadCurrLevel and the creator
		/// branch of GetLevelTasks read it back.
		/// </summary>
		public static int loadedLevelNum { get; private set; }

		/// <summary>
		/// Runs only when AutoLoad is set in the inspector.
		/// </summary>
		private void Start()
		{
		    int levelNumber;
            if (this.AutoLoad)
			{
                if (!MonoSingleton<GameController>.HasInstance)
                    levelNumber = 1;
                else
                    levelNumber = MonoSingleton<GameController>.Instance.GetMatch3Data(LevelLoadController.QuestId, Match3Type).l;

                // A value of -1 means no creator level is selected. Otherwise the "st###" file
                // from streaming assets is loaded, and loadedLevelNum is recorded so that
                // GetLevelTasks reads the same creator file.
                if (CreatorFieldAssistant.currentLevel != -1)
                {
                    levelNumber = CreatorFieldAssistant.currentLevel;
                    LevelLoadController.loadedLevelNum = levelNumber;
                    LevelLoadController.LoadLevel(LevelLoadController.GetCreatorFieldData(levelNumber));
                    HUDController.ShowTaskPanel();
                }
                else
                {
                    // Goes through the balance lookup with the current QuestId; LoadLevel(int)
                    // itself stores loadedLevelNum.
                    LevelLoadController.LoadLevel(LevelLoadController.LevelNumber);
                    HUDController.ShowTaskPanel();
                }
			}
		}

		[ContextMenu("Ovveride Reload Level")]
		public void EditorReloadVerrideScene()
		{
			
		}

		/// <summary>
		/// Sets all three keys directly, so neither change event fires, unlike SetMatch3Type and
		/// SetQuestId.
		/// </summary>
		public static void SetLevelKeys(Match3Type type, string key, int level)
		{
			if (ResourceManager.GetGameSettings().IsTest)
			{
				Debug.LogFormat("------------ SetLevelKeys {0} {1} ", new object[]
				{
					key,
					level
				});
			}
			LevelLoadController.Match3Type = type;
			LevelLoadController.QuestId = key;
			LevelLoadController.LevelNumber = level;
		}

		/// <summary>
		/// Always reloads through GetFieldData with the current QuestId, even if the last load came
		/// from a creator file.
		/// </summary>
		public static void LoadCurrLevel()
		{
			LevelLoadController.LoadLevel(LevelLoadController.loadedLevelNum);
		}

		public static void LoadLevel(int levelNum)
		{
			// Stored before resolving, so loadedLevelNum is updated even if GetFieldData then
			// fails.
			LevelLoadController.loadedLevelNum = levelNum;
			LevelLoadController.LoadLevel(LevelLoadController.GetFieldData(levelNum, LevelLoadController.QuestId));
		}
        
        public static void LoadLevel(Match3Level.FieldData fieldData)
        {
			// A null level leaves the current field, chip set and session untouched.
			if (fieldData == null)
			{
				return;
			}
			Field field = new Field(fieldData.width, fieldData.height);
			// Clearing first stops chips of the previous level from carrying over. Fruits with
			// zero or negative probability are never added.
			ChipSet.Clear();
            if (fieldData.fruits != null)
            {
                foreach (Match3Level.Fruit fruit in fieldData.fruits)
                {
                    if (fruit.probability > 0)
                    {
                        ChipSet.AddChip(fruit.num, fruit.probability, fruit.idSign);
                    }
                }
            }
            // The field must exist before the session starts on it.
            FieldAssistant.main.CreateField(field, fieldData);
			SessionAssistant.main.StartSession();
		}

		public string GetLocalizationString(int id)
		{
			return Constants.GetLocalizationString(id);
		}

		public static string GetLocalizationStringStatic(int id)
		{
			return Constants.GetLocalizationString(id);
		}

	    /// <summary>
	    /// Maps each goal's pluralized localization key to a pair of a fixed id per goal kind (or
	    /// the goal's colorId) and the target count. It returns null instead of an empty
	    /// dictionary. Dictionary.Add throws if two goals produce the same key, for example goal1
	    /// and goal2 with equal colorId and count.
	    /// </summary>
	    public static Dictionary<string, KeyValuePair<int, int>> GetLevelTasks()
	    {
	        Match3Level.FieldData fieldData;
            if (CreatorFieldAssistant.currentLevel == -1)
	        {
		        // The cached currFieldData is reused only when it was stamped with the current
		        // LevelNumber and QuestId. Otherwise GetFieldData reloads it, which also rewrites
		        // LevelFileName and draws the A/B variant again.
		        fieldData = LevelLoadController.currFieldData != null && LevelLoadController.currFieldData.LevelNumber == LevelLoadController.LevelNumber && 
		                    LevelLoadController.currFieldData.QuestId == LevelLoadController.QuestId ? LevelLoadController.currFieldData : GetFieldData(LevelNumber, QuestId);
	        }
	        else
	        {
		        fieldData = LevelLoadController.GetCreatorFieldData(LevelLoadController.loadedLevelNum);
	        }

	        Dictionary<string, KeyValuePair<int, int>> dictionary = new Dictionary<string, KeyValuePair<int, int>>();
	        string key;
	        if (fieldData.photoFragments != null && fieldData.photoFragments.Length > 0)
	        {
		        key = LocalizationUtils.GetPluralizedKey("CollectGnome", "Match3", fieldData.photoFragments.Length);
		        dictionary.Add(key, new KeyValuePair<int, int>(11, fieldData.photoFragments.Length));
	        }

	        if (fieldData.jam != null && fieldData.jam.total > 0)
	        {
		        key = LocalizationUtils.GetPluralizedKey("CollectJam", "Match3", fieldData.jam.total);
		        dictionary.Add(key, new KeyValuePair<int, int>(8, fieldData.jam.total));
	        }

	        if (fieldData.goal1 != null && fieldData.goal1.count > 0)
	        {
		        key = LocalizationUtils.GetPluralizedKey(Constants.GetLocalizationString(fieldData.goal1.colorId), "Match3", fieldData.goal1.count);
		        dictionary.Add(key, new KeyValuePair<int, int>(fieldData.goal1.colorId, fieldData.goal1.count));
	        }

	        if (fieldData.goal2 != null && fieldData.goal2.count > 0)
	        {
		        key = LocalizationUtils.GetPluralizedKey(Constants.GetLocalizationString(fieldData.goal2.colorId), "Match3", fieldData.goal2.count);
		        dictionary.Add(key, new KeyValuePair<int, int>(fieldData.goal2.colorId, fieldData.goal2.count));
	        }

	        if (fieldData.goal3 != null && fieldData.goal3.count > 0)
	        {
		        key = LocalizationUtils.GetPluralizedKey(Constants.GetLocalizationString(fieldData.goal3.colorId), "Match3", fieldData.goal3.count);
		        dictionary.Add(key, new KeyValuePair<int, int>(fieldData.goal3.colorId, fieldData.goal3.count));
	        }

	        if (fieldData.yogurt != null && fieldData.yogurt.count > 0)
	        {
		        // Honey is pluralized with count 0, while the pair still carries yogurt.count as
		        // the target.
		        key = LocalizationUtils.GetPluralizedKey("ClearHoney", "Match3", 0);
		        dictionary.Add(key, new KeyValuePair<int, int>(16, fieldData.yogurt.count));
	        }

	        if (fieldData.lizardSettings != null && fieldData.lizardSettings.maxOnField > 0)
	        {
		        key = LocalizationUtils.GetPluralizedKey("CollectLizards", "Match3", fieldData.lizardSettings.lizardLevelTarget);
		        dictionary.Add(key, new KeyValuePair<int, int>(15, fieldData.lizardSettings.lizardLevelTarget));
	        }

	        // Sums diamonds and coins over all cells; fieldData.lines must not be null.
	        // "DOUBLE_DIAMONDS" is tested first because it also contains "DIAMONDS". For example,
	        // a cell with that marker and coins 3 adds 2 + 3 = 5.
	        int num = 0;
	        foreach (Match3Level.LineData lineData in fieldData.lines)
	        {
		        foreach (Match3Level.CellData cellData in lineData.cells)
		        {
			        if (!string.IsNullOrEmpty(cellData.oldMud) || cellData.coins > 0)
			        {
				        if (!string.IsNullOrEmpty(cellData.oldMud) && cellData.oldMud.IndexOf("DOUBLE_DIAMONDS") != -1)
				        {
					        num += 2;
				        }
				        else if (!string.IsNullOrEmpty(cellData.oldMud) && cellData.oldMud.IndexOf("DIAMONDS") != -1)
				        {
					        num++;
				        }
				        if (cellData.coins > 0)
				        {
					        num += cellData.coins;
				        }
			        }
		        }
	        }
	        if (num > 0)
	        {
		        key = LocalizationUtils.GetPluralizedKey(Constants.GetLocalizationString(12), "Match3", num);
		        dictionary.Add(key, new KeyValuePair<int, int>(12, num));
	        }
	        return dictionary.Count > 0 ? dictionary : null;
		}

		/// <summary>
		/// Unlike the property setter, this notifies OnMatch3TypeChanged subscribers.
		/// </summary>
		public static void SetMatch3Type(Match3Type type)
		{
		    Match3Type = type;
		    EventHelper.SafeCall(LevelLoadController.onMatch3TypeChanged);
		}

		/// <summary>
		/// Notifies OnMatch3KeyChanged subscribers after storing the key.
		/// </summary>
		public static void SetQuestId(string key)
		{
			QuestId = key;
			EventHelper.SafeCall(LevelLoadController.onMatch3KeyChanged);
		}

		/// <summary>
		/// A non-zero testLevel wins outright. Otherwise, only the Additional, Training and
		/// Business types pull the stored level from GameController; any other type leaves
		/// LevelNumber unchanged.
		/// </summary>
		public static void SetLevelNumber(int testLevel = 0)
		{
			if (testLevel != 0)
			{
				LevelLoadController.LevelNumber = testLevel;
				return;
			}
			Match3Type match3Type = LevelLoadController.Match3Type;
			if (match3Type != Match3Type.Additional && match3Type != Match3Type.Training && match3Type != Match3Type.Business)
			{
				return;
			}
		    LevelNumber = MonoSingleton<GameController>.Instance.GetMatch3Level(QuestId, Match3Type);
		}

		/// <summary>
		/// The scheme XML is parsed once and cached; if the asset is missing, it is looked up again
		/// on the next call. The lookup narrows by group type, then A/B group id, then level file
		/// name. SingleOrDefault throws if any step finds more than one match.
		/// </summary>
		private static LevelLoadController.ABTestVariant GetABTestVariant(Match3Type groupType, string abTestGroupId, string levelFileName)
		{
			if (LevelLoadController._scheme == null)
			{
			    TextAsset settingsXMLAsset = MonoSingleton<AssetBundlesLoader>.Instance.GetSettingsXMLAsset(null, "Levels/ABTestScheme");
				if (settingsXMLAsset)
				{
					LevelLoaderXML levelLoaderXML = new LevelLoaderXML(new MemoryStream(settingsXMLAsset.bytes));
					LevelLoadController._scheme = levelLoaderXML.Load<Match3Level.LevelsScheme>();
				}
			}
			if (LevelLoadController._scheme != null)
			{
				Match3Level.LevelSchemeGroup levelSchemeGroup = LevelLoadController._scheme.groups.SingleOrDefault((Match3Level.LevelSchemeGroup x) => x.type == groupType);
				if (levelSchemeGroup != null && levelSchemeGroup.abGroups != null)
				{
					Match3Level.ABGroup abgroup = levelSchemeGroup.abGroups.SingleOrDefault((Match3Level.ABGroup x) => x.groupId == abTestGroupId);
					if (abgroup != null && abgroup.levels != null)
					{
						Match3Level.ABLevel abLevel = abgroup.levels.SingleOrDefault((Match3Level.ABLevel x) => x.key == levelFileName);
						if (abLevel != null)
						{
							// Random.Range(int, int) excludes the upper bound, so with 3 variants
							// the id is 0, 1 or 2, each equally likely. A fixed Unity random seed
							// therefore repeats the choice.
							LevelLoadController.ABTestVariant abTestVariant = new LevelLoadController.ABTestVariant
							{
								id = UnityEngine.Random.Range(0, abLevel.variants.Length)
							};
							abTestVariant.filename = abLevel.variants[abTestVariant.id].filename;
							return abTestVariant;
						}
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Lazily parsed and cached. It returns null while the bundle asset is not found, and
		/// callers read .groups on it directly.
		/// </summary>
		public static Match3Level.LevelsBalance GetLevelsBalance()
		{
			if (LevelLoadController._levelsBalance == null)
			{
			    TextAsset settingsXMLAsset = MonoSingleton<AssetBundlesLoader>.Instance.GetSettingsXMLAsset(null, "Levels/Match3Levels");
				if (settingsXMLAsset)
				{
					LevelLoaderXML levelLoaderXML = new LevelLoaderXML(new MemoryStream(settingsXMLAsset.bytes));
					LevelLoadController._levelsBalance = levelLoaderXML.Load<Match3Level.LevelsBalance>();
				}
			}
			return LevelLoadController._levelsBalance;
		}

		/// <summary>
		/// Groups are matched by key only, and the first match wins. levelNum is 1-based: level 3
		/// reads levels[2]. An unknown key or a number past the group's length logs an error and
		/// returns null.
		/// </summary>
		public static string GetFileName(int levelNum, string levelKey)
		{
		    Match3Level.LevelBalanceGroup levelBalanceGroup = LevelLoadController.GetLevelsBalance().groups.FirstOrDefault((Match3Level.LevelBalanceGroup x) => x.key == levelKey);
			if (levelBalanceGroup != null && levelNum <= levelBalanceGroup.levels.Length)
			{
				return levelBalanceGroup.levels[levelNum - 1].levelId;
			}
			Debug.LogError("Not found level " + levelKey + " " + levelNum);
			return null;
		}

		/// <summary>
		/// Reverse of GetFileName: returns the first group, in file order, that lists fileName,
		/// together with its 1-based position, or null if none does.
		/// </summary>
		public static KeyValuePair<string, int>? GetKeyAndIdByFileName(string fileName)
		{
			foreach (Match3Level.LevelBalanceGroup levelBalanceGroup in LevelLoadController.GetLevelsBalance().groups)
			{
				for (int i = 0; i < levelBalanceGroup.levels.Count<Match3Level.LevelBalance>(); i++)
				{
					if (levelBalanceGroup.levels[i].levelId == fileName)
					{
						return new KeyValuePair<string, int>?(new KeyValuePair<string, int>(levelBalanceGroup.key, i + 1));
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Additional levels with a non-empty key live under "Levels/DB/", and every other level
		/// lives under "Levels/".
		/// </summary>
		public static Match3Level.FieldData GetFieldData(int levelNum, string levelKey)
		{
		    string folder = "Levels/";
			Match3Type match3Type = LevelLoadController.Match3Type;
			if (match3Type == Match3Type.Additional && levelKey != string.Empty)
			{
				folder += "DB/";
			}
			LevelLoadController.LevelFileName = LevelLoadController.GetFileName(levelNum, levelKey);
			// Cleared on every call so that a variant from the previous level does not stick when
			// this level has none or no group id is available.
			LevelLoadController.ABVariant = null;
			LevelLoadController.ABGroupId = null;
			// With no GameController instance, the group id is empty and the A/B lookup is
			// skipped.
			string abtestGroupId = MonoSingleton<GameController>.HasInstance ? MonoSingleton<GameController>.Instance.GetABTestGroupId() : string.Empty;
			if (!string.IsNullOrEmpty(abtestGroupId))
			{
				LevelLoadController.ABVariant = LevelLoadController.GetABTestVariant(LevelLoadController.Match3Type, abtestGroupId, LevelLoadController.LevelFileName);
				if (LevelLoadController.ABVariant != null)
				{
					LevelLoadController.LevelFileName = LevelLoadController.ABVariant.filename;
					LevelLoadController.ABGroupId = abtestGroupId;
				}
			}
			if (ResourceManager.GetGeneralSettings().DebugMode)
			{
				Debug.Log(string.Format("Level: {0} {1}", levelKey, LevelLoadController.LevelFileName));
			}
		    string path = folder + LevelLoadController.LevelFileName;
		    Match3Level.LevelData match3LevelData = MonoSingleton<AssetBundlesLoader>.Instance.GetMatch3LevelData(null, path);
		    LevelLoadController.currFieldData = match3LevelData.levelData;
		    // The stamps come from the static LevelNumber and QuestId, not from the levelNum and
		    // levelKey arguments. GetLevelTasks compares against these stamps.
		    LevelLoadController.currFieldData.LevelId = LevelFileName;
		    LevelLoadController.currFieldData.LevelNumber = LevelLoadController.LevelNumber;
		    LevelLoadController.currFieldData.QuestId = QuestId;
		    LevelLoadController.currFieldData.ABGroupId = LevelLoadController.ABGroupId;
		    LevelLoadController.currLevelBalance = null;

		    // Balance is matched by type, QuestId and the final file name, which may be the
		    // variant's. A variant file without its own balance entry leaves currLevelBalance
		    // null.
		    foreach (Match3Level.LevelBalanceGroup levelBalanceGroup in LevelLoadController.GetLevelsBalance().groups)
		    {
		        if (levelBalanceGroup.type != Match3Type || levelBalanceGroup.key != QuestId)
					continue;

		        foreach (Match3Level.LevelBalance levelBalance in levelBalanceGroup.levels)
		        {
		            if (levelBalance.levelId != LevelLoadController.LevelFileName)
		                continue;

		            LevelLoadController.currLevelBalance = levelBalance;
		            break;
		        }
		    }
            
            return LevelLoadController.currFieldData;
		}

		/// <summary>
		/// Creator levels are named "st" plus the number padded to three digits: 7 becomes "st007"
		/// and 1234 becomes "st1234".
		/// </summary>
		public static Match3Level.FieldData GetCreatorFieldData(int levelNum)
		{
			Debug.LogWarning("GetCreatorFieldData");
		    string levelFileName = "st" + levelNum.ToString("D3");
			// Reads Match3Levels.xml from streaming assets only if no balance is cached yet, so a
			// balance already loaded from bundles is reused.
			if (LevelLoadController._levelsBalance == null)
			{
				string filename = string.Empty;
			    filename = Application.streamingAssetsPath + "/Match3Levels.xml";
				LevelLoaderXML levelLoaderXML = new LevelLoaderXML(filename);
				LevelLoadController._levelsBalance = levelLoaderXML.Load<Match3Level.LevelsBalance>();
			}
			string areaKey = string.Empty;
			Match3Type match3Type = LevelLoadController.Match3Type;
			// Area levels are grouped under the active animal area's key; every other type uses
			// the empty key.
			if (match3Type == Match3Type.Area)
			{
				AnimalAreaData activeData = MonoSingleton<GameController>.Instance.AnimalAreaController.activeData;
				areaKey = activeData.key;
			}
			LevelLoadController.currLevelBalance = null;
			foreach (Match3Level.LevelBalanceGroup levelBalanceGroup in LevelLoadController._levelsBalance.groups)
			{
				if (levelBalanceGroup.type != LevelLoadController.Match3Type)
				{
					continue;
				}
				if (levelBalanceGroup.key != areaKey)
				{
					continue;
				}
				foreach (Match3Level.LevelBalance levelBalance in levelBalanceGroup.levels)
				{
					if (levelBalance.levelId == levelFileName)
					{
						LevelLoadController.currLevelBalance = levelBalance;
						Debug.Log(LevelLoadController.currLevelBalance);
                        // Exits only the inner loop; later groups with the same type and key are
                        // still scanned.
                        break;
					}
				}
			}
			string levelPath = string.Empty;
		    levelPath = Application.streamingAssetsPath + "/" + levelFileName + ".xml";
		    LevelLoaderXML levelLoader = new LevelLoaderXML(levelPath);
		    Match3Level.LevelData match3LevelData = levelLoader.Load<Match3Level.LevelData>();
		    LevelLoadController.currFieldData = match3LevelData.levelData;
		    // Here LevelId is the plain number as text, not the file name that GetFieldData
		    // stores.
		    LevelLoadController.currFieldData.LevelId = levelNum.ToString();
		    return LevelLoadController.currFieldData;
		}

		/// <summary>
		/// Writes the balance file first and then overwrites "st###.xml" in streaming assets with
		/// fieldData wrapped in a LevelData.
		/// </summary>
		public static void SaveFieldData(Match3Level.FieldData fieldData, int levelNumber)
		{
			string levelFileName = "st" + levelNumber.ToString("D3");
			string filename = string.Empty;
		    filename = Application.streamingAssetsPath + "/" + levelFileName + ".xml";
		    LevelLoaderXML levelLoaderXML = new LevelLoaderXML(new MemoryStream());
		    Match3Level.LevelData data = new Match3Level.LevelData
		    {
		        levelData = fieldData
		    };
		    LevelLoadController.SaveLevelBalanceData(levelNumber);
		    levelLoaderXML.Save<Match3Level.LevelData>(data, filename, "UTF-8");
		}

		/// <summary>
		/// Copies capacity, steps and time from currLevelBalance into the cached entry for "st###".
		/// That entry is in the Area key group for Area levels and the empty-key group otherwise.
		/// The whole balance is then rewritten to Match3Levels.xml.
		/// </summary>
		public static void SaveLevelBalanceData(int levelNumber)
		{
			string levelFileName = "st" + levelNumber.ToString("D3");
			string filename = string.Empty;
			filename = Application.streamingAssetsPath + "/Match3Levels.xml";
			LevelLoaderXML levelLoaderXML = new LevelLoaderXML(filename);
			if (LevelLoadController._levelsBalance == null)
			{
				LevelLoadController._levelsBalance = levelLoaderXML.Load<Match3Level.LevelsBalance>();
			}
			string areaKey = string.Empty;
			Match3Type match3Type = LevelLoadController.Match3Type;
			if (match3Type == Match3Type.Area)
			{
				AnimalAreaData activeData = MonoSingleton<GameController>.Instance.AnimalAreaController.activeData;
				areaKey = activeData.key;
			}
			if (LevelLoadController.currLevelBalance != null)
			{
				for (int i = 0; i < LevelLoadController._levelsBalance.groups.Length; i++)
				{
					if (LevelLoadController._levelsBalance.groups[i].type != LevelLoadController.Match3Type)
					{
						continue;
					}
					if (LevelLoadController._levelsBalance.groups[i].key != areaKey)
					{
						continue;
					}
					for (int j = 0; j < LevelLoadController._levelsBalance.groups[i].levels.Length; j++)
					{
						if (LevelLoadController._levelsBalance.groups[i].levels[j].levelId == levelFileName)
						{
							LevelLoadController._levelsBalance.groups[i].levels[j].capacity = LevelLoadController.currLevelBalance.capacity;
							LevelLoadController._levelsBalance.groups[i].levels[j].steps = LevelLoadController.currLevelBalance.steps;
							LevelLoadController._levelsBalance.groups[i].levels[j].time = LevelLoadController.currLevelBalance.time;
							// Re-points currLevelBalance at the cached entry so that later edits
							// change the object that gets saved.
							LevelLoadController.currLevelBalance = LevelLoadController._levelsBalance.groups[i].levels[j];
							break;
						}
					}
				}
			}
			if (LevelLoadController._levelsBalance != null)
			{
				levelLoaderXML.Save<Match3Level.LevelsBalance>(LevelLoadController._levelsBalance, filename, "UTF-8");
			}
		}

		public bool AutoLoad;

		private static Action onMatch3TypeChanged;

		private static Action onMatch3KeyChanged;

		private static string ForceTestABGroupId;

		/// <summary>
		/// Last loaded level, shared by GetFieldData, GetCreatorFieldData and GetLevelTasks.
		/// </summary>
		public static Match3Level.FieldData currFieldData;

		/// <summary>
		/// Balance entry matched by the last GetFieldData or GetCreatorFieldData call, or null when
		/// none matched.
		/// </summary>
		public static Match3Level.LevelBalance currLevelBalance;

		private static Match3Level.LevelsBalance _levelsBalance;

		private static Match3Level.LevelsScheme _scheme;

		/// <summary>
		/// Chosen A/B variant: id indexes the level's variants array, and filename replaces
		/// LevelFileName.
		/// </summary>
		public class ABTestVariant
		{
			public int id;

			public string filename;
		}
	}

}
