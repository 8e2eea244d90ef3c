/*
 * Debug panel tools for testers. Start fills a type dropdown with the Match3Type names, defaulting
 * to Additional, and fills a quest dropdown with every quest key. PlayLevel turns the typed level
 * into a quest key and level id, then opens the level's task window. PlayQuests fast-forwards
 * progress through every quest up to the chosen one and saves. The reset methods wipe local
 * preferences and save files, or replace progress with an empty save both locally and on the
 * server.
 */
using Match3Engine;
using System.Collections.Generic;
using System.IO;
using Assets.Scripts.Core;
using Assets.Scripts.Quests;
using Assets.Scripts.Server;
using UnityEngine;
using UnityEngine.UI;

public class TestFunctionality : MonoSingleton<TestFunctionality>
{

    public Dropdown match3Type;

    public Dropdown match3Key;

    public InputField match3Level;

    public InputField match3LevelAB;

    /// <summary>
    /// Set by PlayLevel and never cleared by this class.
    /// </summary>
    public bool isUseTestPlayLevel;

    // Use this for initialization
    void Start()
    {
        match3Key.ClearOptions();
        match3Type.ClearOptions();

        List<string> optionsType = new List<string>(System.Enum.GetNames(typeof(Match3Type)));
        match3Type.AddOptions(optionsType);
        match3Type.value = optionsType.IndexOf(Match3Engine.Match3Type.Additional.ToString());

        {
            List<string> keyOptions = new List<string>();
            foreach (var quest in MonoSingleton<QuestSystem>.Instance.AllQuests)
            {
                // Options are added straight to the dropdown list, in the dictionary order of
                // AllQuests.
                match3Key.options.Add(new Dropdown.OptionData(quest.Key));
            }
        }
    }

    public void PlayLevel()
    {
        Debug.Log("USE TestFunctionality PlayLevel");
        isUseTestPlayLevel = true;
        string type = this.match3Type.options[this.match3Type.value].text;
        Match3Type type3 = (Match3Type)System.Enum.Parse(typeof(Match3Type), type);

        string questID = string.Empty;
        int levelId = 0;

        // Text starting with "st" is treated as a level file name and parsed into a quest key and
        // level id. If parsing fails, the id stays 0 and the level is rejected below.
        if (this.match3Level.text.StartsWith("st"))
        {
            KeyValuePair<string, int>? result = LevelLoadController.GetKeyAndIdByFileName(this.match3Level.text);

            if (result != null)
            {
                levelId = result.Value.Value;
                questID = result.Value.Key;
            }
        }
        else
        {
            // Non-numeric text leaves levelId at 0, which the range check rejects.
            int.TryParse(this.match3Level.text, out levelId);
            string key = this.match3Key.options[this.match3Key.value].text;
            questID = key;
        }
        var quest = MonoSingleton<QuestSystem>.Instance.GetQuestByName(questID);
        // Level ids run from 1 to the quest's MaxLevel inclusive; anything else silently does
        // nothing.
        if (quest == null || levelId > quest.MaxLevel || levelId <= 0)
        {
            return;
        }

        LevelLoadController.SetForceTestABGroupId(match3LevelAB.text);
        LevelLoadController.SetLevelKeys(type3, questID, levelId);

        UIMatch3TaskWindow taskForLevelWindow = UIMainController.Instance.GetWindow<UIMatch3TaskWindow>("TasksForLevel");
        MonoSingleton<GameController>.Instance.ClearSelectedBoosters();
        taskForLevelWindow.OpenWindow();

    }

    public void GoToQuest()
    {
        string key = this.match3Key.options[this.match3Key.value].text;
        if (!string.IsNullOrEmpty(key))
        {
            this.PlayQuests(key);
        }
    }

    private void PlayQuests(string questID)
    {
        Debug.Log("USE TestFunctionality GOTO " + questID);

        Quest quest = MonoSingleton<QuestSystem>.Instance.GetQuestByName(questID);
        if (quest == null)
        {
            return;
        }

        // Logging and the free-quests setting are switched off or on only for the loop, then
        // restored to their previous values.
        bool logEnabled = Debug.logger.logEnabled;
        Debug.logger.logEnabled = false;

        bool isFreeQuests = ResourceManager.GetGameSettings().isFreeQuests;
        ResourceManager.GetGameSettings().isFreeQuests = true;

        // Quests are completed in AllQuests order up to and including questID, so which quests
        // count as earlier depends on that order.
        foreach (Quest q in MonoSingleton<QuestSystem>.Instance.AllQuests.Values)
        {
            if (q.Status != Quest.State.Complete)
            {
                q.Complete(true, false);

                AdditionalMatch3Data m3Data = MonoSingleton<GameController>.Instance.GetMatch3Data(q.Id, Match3Type.Additional);
                if (m3Data != null)
                {
                    // Moves the Additional level past the last one. For MaxLevel 20, l becomes 21
                    // and the completed-level counter grows by 20.
                    m3Data.l = q.MaxLevel + 1;
                    MonoSingleton<StorageController>.Instance.Progress.AllCompletedM3Levels += q.MaxLevel;
                }
            }
            if (q.Id.Equals(questID))
            {
                break;
            }
        }

        Debug.logger.logEnabled = logEnabled;

        ResourceManager.GetGameSettings().isFreeQuests = isFreeQuests;
        MonoSingleton<StorageController>.Instance.SaveAll(false);
        UIMainController.Instance.CloseAllWindow();
    }

    public void ClearFUE()
    {
        MonoSingleton<StorageController>.Instance.data.fueData.match3FUEs.Clear();
    }

    /// <summary>
    /// Deletes all PlayerPrefs. When a server exists, it also logs out of Facebook and sets
    /// IgnoreServerSave.
    /// </summary>
    public void ResetPr()
    {
        PlayerPrefs.DeleteAll();
        if (MonoSingleton<Server>.HasInstance)
        {
            MonoSingleton<Server>.Instance.IgnoreServerSave = true;
            FacebookActions.FacebookLogout();
            MonoSingleton<SceneLoader>.Instance.ShowFacebookButton();
        }

        DirectoryInfo DI = new DirectoryInfo(Application.persistentDataPath);
        // GetFiles lists only the top level of persistentDataPath, so only data.json and
        // settings.xml there are deleted.
        foreach (FileInfo file in DI.GetFiles())
        {
            if ("data.json".Equals(file.Name) || "settings.xml".Equals(file.Name))
            {
                file.Delete();
            }
        }
    }

    public void ResetProgress()
    {
        // Parsing "{}" yields a SaveUserData with default field values, which then overwrites both
        // the local and the server copy.
        SaveUserData data = JsonUtility.FromJson<SaveUserData>("{}");
        GlobalStorageController.Instance.LocalStorage.SaveUserProgress(data);
        GameServer.Instance.UploadSave(data);
        MonoSingleton<GameController>.Instance.SoftReset();
        MonoSingleton<SceneLoader>.Instance.LoadGarden();

    }
}
