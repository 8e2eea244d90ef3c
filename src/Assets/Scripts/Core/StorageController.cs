/*
 * Owns the in-memory save and decides when it is read and written, and loads the list of
 * downloadable content bundles. ReadAll takes the save from local storage, tells the session
 * tracker, fires OnUserProgressLoaded and marks the controller ready. SaveAll refreshes every
 * block from game state, records the session, writes locally and uploads to the game server.
 * Bundle list bytes go to a file named after the major bundle version and are parsed into
 * parameters registered with the bundle loader.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Assets.Scripts.Cutscene;
using UnityEngine;
using CharacterSystem;
using System.Text;
using Facebook.Unity;
using SimpleJSON;
using Assets.Scripts.Core;
using RandomUtils = UnityEngine.Random;

namespace Assets.Scripts.Core
{
    public class StorageController : MonoSingleton<StorageController>
    {
        public const string SAVE_FILENAME = "data.json";
        public const string SAVE_FILENAME_COPY = "data_copy.json";
        public const string SETTINGS_FILENAME = "settings.xml";
        /// <summary>
        /// {0} is filled with the major bundle version, so each major version keeps its own list
        /// file.
        /// </summary>
        public const string BUNDLES_FILENAME = "bundles_{0}.json";

        public ProgressData Progress { get { return data.progressData; } }
        public IAPHistory IAPHistory { get { return data.iapData.IAPHistory; } }
        public SessionsData SessionsHistory { get { return data.SHBlock; } }


        public bool isReady { get; private set; }
        private bool _gameStarted;
        public bool WaitForReapply = false;
        public SaveUserData data;
        public System.Action OnUserProgressLoaded;


        #region UnityMethods

        protected override void Init()
        {
            base.Init();

            DontDestroyOnLoad(gameObject);

            isReady = false;
        }

        #endregion

        public int GetLastSessionTime()
        {
            return Progress.SaveTime;
        }
    
        /// <summary>
        /// Until this runs, data is null, so Progress, SaveAll and the character cache methods
        /// would fail. isReady becomes true only after the loaded callback has returned.
        /// </summary>
        public void ReadAll()
        {
            data = GlobalStorageController.Instance.LocalStorage.GetLocalSaves();
           
            GameServer.Instance.SessionTracker.OnReadSave();
        
            if(OnUserProgressLoaded != null)
            OnUserProgressLoaded();
            isReady = true;
        }


        public void SaveAll(bool fromMatch3 = false)
        {
            // Calls from outside are ignored while the match-3 scene is loaded; only a caller
            // passing fromMatch3 true may save there.
            if (MonoSingleton<SceneLoader>.Instance.CurrentSceneName == "Match3Scene" && !fromMatch3)
            {
                Debug.LogWarningFormat("SaveAll RETURN fromMatch3 = {0}  scene = {1} ",fromMatch3, MonoSingleton<SceneLoader>.Instance.CurrentSceneName);
                return;
            }
            if (WaitForReapply)
            {
                Debug.LogWarning("SaveAll RETURN WaitForReapply");
                return;
            }

            // Saving is also skipped while the action manager is running; the skipped save is not
            // queued for later.
            if (ActionManager.HasInstance && ActionManager.Instance.IsRunning)
                return;
            
            // Blocks are refreshed first, and then the same object is written locally and
            // uploaded, so both copies carry the same data.
            data.Update();
            GameServer.Instance.SessionTracker.SaveSession();

            GlobalStorageController.Instance.LocalStorage.SaveUserProgress(data);
            GameServer.Instance.UploadSave(data);

            if(ResourceManager.GetGeneralSettings().DebugMode)
                Debug.Log("SaveAll Complete");
        }

        /// <summary>
        /// Updates the saved entry for this character name, or appends a new one. The entry is
        /// compared with null, so it is a reference, and edits to a found entry change the list
        /// directly.
        /// </summary>
        public void AddCharactersInCache(BaseCharacter chr)
        {
            List<CharacterData.SCharacter> characters = data.characterData.сharacters;
            CharacterData.SCharacter ch = characters.Find(x => x.CharacterName == chr.characterName);
            bool create = false;

            if (ch == null)
            {
                ch = new CharacterData.SCharacter();
                create = true;
            }

            ch.CharacterName = chr.characterName;
            ch.PrefabName = chr.gameObject.name;
            bool idle = chr.CharacterAI != null && chr.CharacterAI.IsEnabled;
            ch.IdleEnabled = idle;
            ch.Position = chr.GetPosition();
            ch.Rotation = chr.GetRotation();

            if (create)
                characters.Add(ch);
        }

        public void RemoveCharacterFromCache(BaseCharacter chr)
        {
            List<CharacterData.SCharacter> characters = data.characterData.сharacters;
            // Removes only the first entry with a matching name; nothing happens if none matches.
            int findIndex = characters.FindIndex(x => x.CharacterName == chr.characterName);
            if (findIndex != -1)
                characters.RemoveAt(findIndex);
        }

        public void SpawnSavedCharacters()
        {
            data.characterData.Apply();
        }

        public bool SaveExists()
        {
            bool exists = File.Exists(Application.persistentDataPath + "/" + SAVE_FILENAME);

            return exists;
        }

        /// <summary>
        /// Returns false for an empty array without touching the file. Otherwise it overwrites the
        /// list file and returns the result of parsing it.
        /// </summary>
        public bool ProcessBundleList(byte[] bytes)
        {
            if (bytes.Length < 1)
                return false;
            string bundlesFilename = string.Format(BUNDLES_FILENAME, ResourceManager.GetGeneralSettings().MajorBundleVersionInt);
            FileStream file = File.Create(Application.persistentDataPath + "/" + bundlesFilename);
            file.Write(bytes, 0, bytes.Length);
            file.Flush();
            file.Close();
            return ReadBundlesJson();
        }

        public bool ReadBundlesJson()
        {
            string bundlesFilename = string.Format(BUNDLES_FILENAME, ResourceManager.GetGeneralSettings().MajorBundleVersionInt);
            if (!File.Exists(Application.persistentDataPath + "/" + bundlesFilename))
            {
                Debug.LogError("Bundles file not exists");
                return false;
            }

            byte[] bytes = File.ReadAllBytes(Application.persistentDataPath + "/" + bundlesFilename);
            string str = Encoding.UTF8.GetString(bytes);

            var jsondata = SimpleJSON.JSONNode.Parse(str);
            int count = 0;
            try
            {
                // Expects a root object whose data member maps bundle names to entries. If data is
                // missing or not an object, the loop throws, which is caught below and returned as
                // false.
                var rootNode = jsondata.AsObject["data"];
                var dataNode = rootNode as JSONClass;
                foreach (KeyValuePair<string, JSONNode> x in dataNode)
                {
                    BundleParams bp = new BundleParams();

                    var y = x.Value;
                    bp.name = x.Key;

                    // An entry is either a plain version number or an object with v and fs. An
                    // object reads as 0 through AsInt, so it takes this branch. Example: "ui": 42
                    // gives version 42, while "ui": {"v": 42, "fs": 1000} gives version 42 and
                    // size 1000.
                    if (y.AsInt == 0)
                    {
                        bp.version = y["v"].AsInt;
                        bp.filesize = y["fs"].AsInt;
                    }
                    else
                    {
                        bp.version = x.Value.AsInt;
                    }



                    bp.fullVersion = GetFullBundleVersion(bp.version);
                    // The path is base URL, "v2-bundles/", bundle type, then
                    // /gv<major>/v<version>/<name>.bundle. With major 3, version 42 and name ui,
                    // it ends in gv3/v42/ui.bundle.
                    bp.fileName = string.Format("{0}{1}{2}/gv{3}/v{4}/{5}.bundle",
                        ConstantsNetwork.GetBaseURL(),
                        "v2-bundles/",
                        ConstantsNetwork.GetBundleType(),
                        ResourceManager.GetGeneralSettings().MajorBundleVersionInt.ToString(),
                        bp.version, bp.name);
                    count++;
                    AssetBundlesLoader.Instance.AddBundleParams(bp);
                }


            }
            catch (Exception e)
            {
                Debug.LogFormat("Exception reading bundles json {0}", e.Message);
                return false;
            }

            // A list with no entries counts as a failed read.
            if (count == 0)
                return false;
            return true;
        }

        /// <summary>
        /// Packs major and bundle version into one number, e.g. major 3 and version 42 give 300042.
        /// This stays distinct per major while version is below 100000.
        /// </summary>
        private int GetFullBundleVersion(int version)
        {
            return ResourceManager.GetGeneralSettings().MajorBundleVersionInt * 100000 + version;
        }
    }
}
