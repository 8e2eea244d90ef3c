/*
 * Runs a town character's idle behaviour. Named action stages are loaded from asset bundles into
 * AvailableActions, a weighted pick is queued in ActionQueue, and Update drives the front stage
 * frame by frame. Start-game and after-puzzle sets run once: _ClearAfterRun makes the character
 * fall back to the chapter-and-day default set when a stage finishes or none can run. A tap
 * briefly swaps in the click set to draw one stage, which then runs ahead of the regular queue.
 * Pause, Enable and Finish stop stages and empty the queue.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Passers;
using Assets.Scripts.Core;
using Assets.Scripts.Cutscene;
using Assets.Scripts.Quests;
using DG.Tweening;
using UnityEngine;

public class MainCharacterAI : MonoBehaviour, IActionOwner
{
    /// <summary>
    /// Only when set does Start check the previous scene and load the after-puzzle set.
    /// </summary>
    public bool MainCharacter = false;
    /// <summary>
    /// Stage templates keyed by stage name; when two loaded sets share a name, the first one loaded
    /// wins.
    /// </summary>
    public Dictionary<string, ActionStage> AvailableActions = new Dictionary<string, ActionStage>();
    /// <summary>
    /// The front entry is the current stage; Update removes it once it has finished.
    /// </summary>
    public List<ActionStage> ActionQueue = new List<ActionStage>();
    /// <summary>
    /// Update advances stages only while this is true and IsPaused is false.
    /// </summary>
    public bool AiIsRunning = false;
    public bool IsPaused = false;
    public bool IsEnabled = true;
    /// <summary>
    /// When set, the default and click set names get no chapter-and-day suffix.
    /// </summary>
    public bool IgnoreChapter = false;
    public PassersData passerData { get; set; }

    //===============================================================================
    // CONSTANTS

    private const string CONFIG_PATH = "CharacterActions";
    private const string ACTION_SCRIPTABLE_PATH = "CharacterActionsScriptableObjects";
    private const string ACTIONS_DEFAULT = "DefaultIdle";
    private const string ACTIONS_START_GAME = "OnStartGame";
    private const string ACTIONS_AFTER_MATCH3 = "OnReturnFromMatch3";
    private const string ACTIONS_CLICK = "ClickActions";

    public ActionStage GetCurrentAction()
    {
        if (ActionQueue.Count == 0) return null;
        return ActionQueue[0];
    }

    //===========================================================================

    public string characterName;

    public string currentActionName;
    public string currentActionStage;
    public string currentClickStageName;

    private ActionStage _previousStage = null;
    /// <summary>
    /// Reused buffer for the weighted draw; it holds each usable stage name once per point of
    /// weight.
    /// </summary>
    private List<string> _keys = new List<string>();
    /// <summary>
    /// Tap-triggered stage; while it is non-null, Update runs it instead of the queue front and
    /// further taps are ignored.
    /// </summary>
    private ActionStage currentClickStage;
    /// <summary>
    /// Seconds since the last once-per-second condition check in Update.
    /// </summary>
    private float _conditionTimer = 0;
    /// <summary>
    /// Set for one-shot sets (start game, after puzzle): once a stage finishes or none can run, the
    /// default set is reloaded.
    /// </summary>
    private bool _ClearAfterRun = false;

    //===========================================================================
    // UNITY

    public void Start()
    {
        if (!IsEnabled) return;

        if (MainCharacter)
        {
            var lastScene = MonoSingleton<SceneLoader>.Instance.LastSceneName;
            switch (lastScene)
            {
                // Only a return from the puzzle scene loads a set here; other previous scenes load
                // nothing in Start.
                case "Match3Scene":
                    LoadAfterMatch3Actions();
                    break;
            }
        }
    }

    public void RestoreFromCache()
    {
        if (GameController.Instance && GameController.Instance.Actions != null)
        {
            GameController.Instance.Actions.ReplayActions(characterName);
        }
    }

    //===========================================================================
    // ACTIONS WORK

    public bool LoadDefaultActions()
    {
        // Drops every known stage, stops and empties the queue, and halts the AI before building
        // the new set.
        ClearActions();
        var charName = characterName;
        // Only the part before the first space is used, e.g. "Fox 2" becomes "Fox".
        if (characterName.Contains(" "))
        {
            charName = characterName.Remove(characterName.IndexOf(' '));
        }

        // E.g. "Fox 2" in chapter 3, day 5 gives "FoxDefaultIdle_3_d5"; with IgnoreChapter it is
        // just "FoxDefaultIdle".
        var defActionsName = charName + ACTIONS_DEFAULT + GetDefaultActionName();

        var q = QuestSystem.Instance.GetQuestByName(StorageController.Instance.Progress.Match3Key);
        // A quest flagged for special idle appends its animal area pack id, e.g.
        // "FoxDefaultIdle_3_d5_" followed by that id.
        if (q != null && q.isSpecialIdle && q.AnimalAreaPack != null)
        {
            defActionsName = defActionsName + "_" + q.AnimalAreaPack.Id;
        }

        // A passer with a random action available replaces the whole computed name with that
        // action's name.
        if (passerData != null && passerData.CanGetRandomAction())
        {
            var rA = passerData.GetRandomAction();
            defActionsName = rA.name;
        }

        // False when no such asset loads; the AI is still started below with whatever stages
        // exist.
        var res = AddActionStage(defActionsName, false);

        RestoreFromCache();

        // The default set loops, so the one-shot fallback is switched off.
        _ClearAfterRun = false;
        StartIdle();
        return res;
    }

    public string GetDefaultActionName()
    {
        var ch = QuestSystem.Instance.GetCurrentChapter();
        var chAction = string.Empty;
        if (!IgnoreChapter)
        {
            // E.g. chapter 3, day 5 gives "_3_d5".
            chAction = string.Format("_{0}_d{1}", ch.Id, ch.GetCurrentDay().Id);
        }

        return chAction;
    }

    public void LoadStartGameActions()
    {
        ClearActions();
        // Uses the full characterName, not trimmed at spaces; if no start-game set loads, the
        // looping defaults are used instead.
        if (!AddActionStage(characterName + ACTIONS_START_GAME, false))
        {
            LoadDefaultActions();
        }
        else
        {
            _ClearAfterRun = true;
            StartIdle();
        }
    }

    public void LoadAfterMatch3Actions()
    {
        ClearActions();

        // The result is ignored: with no after-puzzle set, AvailableActions stays empty and the
        // first Update loads the defaults through AddRandomActionToQueue.
        AddActionStage(characterName + ACTIONS_AFTER_MATCH3, false);

        _ClearAfterRun = true;
        StartIdle();
    }

    public void LoadClickActions()
    {
        // Both collections are replaced rather than cleared, so the references StartClickAction
        // saved to the regular set are left intact.
        AvailableActions = new Dictionary<string, ActionStage>();
        ActionQueue = new List<ActionStage>();

        var q = QuestSystem.Instance.GetQuestByName(StorageController.Instance.Progress.Match3Key);
        // E.g. "Fox" in chapter 3, day 5 gives "FoxClickActions_3_d5".
        var clickActSName = characterName + ACTIONS_CLICK + GetDefaultActionName();

        bool added = AddActionStage(clickActSName, false);
    }

    private void ClearActions()
    {
        AvailableActions.Clear();
        Finish();
    }

    public void StartIdle()
    {
        // Only flags the AI as running; Update picks and starts the first stage.
        AiIsRunning = true;
    }

    public void BreakStage()
    {
        if (ActionQueue.Count > 0)
        {
            // Only the front stage is stopped; it stays in the queue for Update to handle.
            var stage = ActionQueue[0];
            if (AiIsRunning && stage.IsRunning)
            {
                stage.Stop();
            }
        }
    }

    public void StartClickAction()
    {
        // Ignored while a click stage is still playing or the AI is stopped.
        if (AiIsRunning && currentClickStage == null)
        {
            // The regular queue and set are saved so they can be restored after the click set is
            // sampled.
            var q = ActionQueue;
            var oldDict = AvailableActions;

            LoadClickActions();
            // If the click set failed to load, this loads the defaults into the temporary
            // collections and draws one of those instead.
            AddRandomActionToQueue();
            if (ActionQueue.Count > 0)
            {
                currentClickStage = ActionQueue[0];
                // The pick is also put at the front of the regular queue, so when Update finishes
                // it as the click stage, RemoveAt(0) drops this same entry.
                q.Insert(0, currentClickStage);
            }

            AvailableActions = oldDict;
            ActionQueue = q;
            AiIsRunning = true;
        }
    }

    public void AddStageToActionQueue(ActionStage actionStage, bool reset = false)
    {
        // The stage is queued only if its conditions hold now; otherwise nothing happens, even
        // with reset.
        var can = actionStage.UpdateConditions();

        if (can)
        {
            if (reset)
            {
                // With reset, running stages are stopped and the queue emptied, so this stage
                // becomes the current one.
                for (var i = 0; i < ActionQueue.Count; i++)
                {
                    if (ActionQueue[i].IsRunning)
                    {
                        ActionQueue[i].Stop();
                    }
                }

                ActionQueue.Clear();
            }

            // Queued as given, not duplicated.
            ActionQueue.Add(actionStage);
        }
    }

    /// <summary>
    /// Stops any running queued stage, empties the queue and halts the AI; AvailableActions is left
    /// as it is.
    /// </summary>
    public void Finish()
    {
        if (ActionQueue.Count > 0)
        {
            for (var i = 0; i < ActionQueue.Count; i++)
            {
                if (ActionQueue[i].IsRunning)
                {
                    ActionQueue[i].Stop();
                }
            }

            ActionQueue.Clear();
        }

        AiIsRunning = false;
    }

    public void Update()
    {
        if (!IsEnabled) return;

        // Conditions of all available stages are refreshed about once a second rather than every
        // frame.
        _conditionTimer += Time.deltaTime;
        if (_conditionTimer > 1)
        {
            var canDoAny = false;
            foreach (var keyPair in AvailableActions)
            {
                var stage = keyPair.Value;
                if (stage.UpdateConditions())
                {
                    canDoAny = true;
                }
            }

            // A one-shot set whose stages all fail their conditions, or that is empty, is given up
            // for the defaults.
            if (_ClearAfterRun && !canDoAny)
            {
                LoadDefaultActions();
            }

            _conditionTimer = 0;
        }

        if (AiIsRunning && !IsPaused)
        {
            var actionStage = GetCurrentAction();

            if (currentClickStage != null)
            {
                actionStage = currentClickStage;
            }

            // With an empty queue, a new weighted stage is drawn and started inside GetNextAction.
            if (actionStage == null)
            {
                GetNextAction();
                return;
            }

            if (actionStage.IsRunning)
            {
                actionStage.Update();
                return;
            }

            // A finished stage is dropped; for a one-shot set the defaults are then reloaded,
            // which clears the queue.
            if (actionStage.IsFinished)
            {
                currentClickStage = null;
                if (ActionQueue.Count > 0)
                {
                    ActionQueue.RemoveAt(0);
                    if (_ClearAfterRun)
                    {
                        LoadDefaultActions();
                    }
                }

                return;
            }

            if (!actionStage.IsRunning)
            {
                actionStage.Start();
            }
        }
    }


    public void Pause(bool a)
    {
        IsPaused = a;
        // Stages are force-finished and both the set and the queue cleared only when the queue is
        // non-empty. Unpausing only re-flags the AI, so with no stages left the next Update loads
        // the defaults.
        if (a)
        {
            if (ActionQueue.Count > 0)
            {
                for (var i = 0; i < ActionQueue.Count; i++)
                {
                    ActionQueue[i].ForceFinish();
                }

                ClearActions();
                ActionQueue.Clear();
            }
        }

        if (!IsPaused)
        {
            AiIsRunning = true;
        }
    }

    public void Enable(bool a)
    {
        IsEnabled = a;
        // Disabling stops and drops queued stages but keeps AvailableActions and AiIsRunning;
        // Start and Update do nothing while disabled.
        if (!a)
        {
            if (ActionQueue.Count > 0)
            {
                for (var i = 0; i < ActionQueue.Count; i++)
                {
                    if (ActionQueue[i].IsRunning)
                    {
                        ActionQueue[i].Stop();
                    }
                }

                ActionQueue.Clear();
            }
        }
    }

    private void GetNextAction()
    {
        // The queue can stay empty when no stage has a usable weight or the defaults fail to load.
        if (ActionQueue.Count == 0)
        {
            AddRandomActionToQueue();
        }

        if (ActionQueue.Count > 0)
        {
            if (!GetCurrentAction().IsRunning)
            {
                ActionQueue[0].Start();
            }
        }
    }

    private void AddRandomActionToQueue()
    {
        // An empty set triggers loading the defaults; if that asset is missing, nothing is queued.
        if (AvailableActions.Count == 0)
        {
            if (!LoadDefaultActions()) return;
        }

        _keys.Clear();
        foreach (var namePair in AvailableActions)
        {
            var _a = namePair.Value;
            // Conditions are refreshed before Weight is read.
            _a.UpdateConditions();
            
            // Weight works as tickets and stages below 1 are skipped: weights A=3 and B=1 give
            // keys [A,A,A,B], so A is drawn 3 times in 4.
            if(_a.Weight<1)
                continue;
            for (int i = 0; i < _a.Weight; i++)
            {
                _keys.Add(namePair.Key);
            }
        }

        if (_keys.Count == 0)
        {
            return;
        }


        // Unity's integer Random.Range excludes the max, so k is always a valid index into _keys.
        var k = UnityEngine.Random.Range(0, _keys.Count);
        // The queued entry is a Duplicate() copy, not the template itself.
        ActionQueue.Add(AvailableActions[_keys[k]].Duplicate());
    }

    public void RemoveActionsStage(string name)
    {
        if (AvailableActions.ContainsKey(name))
        {
            AvailableActions.Remove(name);
        }
    }

    /// <summary>
    /// path is the asset name. Stages whose names are already present are skipped, and true is
    /// returned even if every name was a duplicate.
    /// </summary>
    public bool AddActionStage(string path, bool cache = false)
    {
        List<ActionStage> returner = ReadActionStagesFromAsset(path);
        if (returner == null)
        {
            return false;
        }

        foreach (ActionStage item in returner)
        {
            var key = item.Name;
            item.path = path;

            if (!AvailableActions.ContainsKey(key))
            {
                AvailableActions.Add(key, item);
            }
        }

        if (cache)
        {
            // characterName and path go to the shared Actions pool, which RestoreFromCache replays
            // by characterName.
            GameController.Instance.Actions.AddActionsToPool(characterName, path);
        }

        return true;
    }


    [Obsolete("Outdated method for reading from xml. Use scriptableObjects")]
    private List<ActionStage> ReadActionStages(string path, BuildingActionData buActData = null)
    {
        var fileDescRes = AssetBundlesLoader.Instance.GetSettingsXMLAsset(CONFIG_PATH, path);
        if (!fileDescRes)
        {
            return null;
        }

        var assetMemStream = new System.IO.MemoryStream(fileDescRes.bytes);

        var xmlReader = XmlReader.Create(assetMemStream);
        List<ActionStage> returner = new List<ActionStage>();

        try
        {
            xmlReader.MoveToContent();
            while (xmlReader.ReadToFollowing("stage"))
            {
                var at = xmlReader.GetAttribute("name");
                var weight = Convert.ToInt32(xmlReader.GetAttribute("weight"));
                if (weight < 1) weight = 0;
                if (weight > 10) weight = 10;

                ActionStage actStage = new ActionStage();
                actStage.BaseWeight = weight;

                var subXmlReader = xmlReader.ReadSubtree();

                if (actStage.ReadXML(subXmlReader, null, at))
                {
                    actStage.Owner = ActionStage.StageType.Character;
                    returner.Add(actStage);
                }
            }
        }
        catch (Exception e)
        {
            Debug.LogError(e.Message);
            return null;
        }
        finally
        {
            // The reader is closed on every path, including the error return.
            xmlReader.Close();
        }

        return returner;
    }

    private List<ActionStage> ReadActionStagesFromAsset(string path)
    {
        // The action is null when the asset is missing or is not an IdleObject.
        var action = AssetBundlesLoader.Instance.GetActionAsset(ACTION_SCRIPTABLE_PATH, path) as IdleObject;
        if (!action)
        {
            return null;
        }

        List<ActionStage> returner = new List<ActionStage>();

        try
        {
            action.GetActionStages(ref returner);
            for (int i = 0; i < returner.Count; i++)
            {
                returner[i].Owner = ActionStage.StageType.Character;
                returner[i].ActionOwner = this;
                // BaseWeight keeps the weight as loaded, separate from Weight.
                returner[i].BaseWeight = returner[i].Weight;
            }
        }
        catch (Exception e)
        {
            // A failure discards the partial list; AddActionStage then reports false.
            Debug.LogError(e.Message);
            return null;
        }

        return returner;
    }

    public bool TryRenameCharacterName(ref string characterName)
    {
        // Overwrites the caller's name with this component's characterName when that is set;
        // otherwise the caller's name is left as it was and false is returned.
        if (!string.IsNullOrEmpty(this.characterName))
        {
            characterName = this.characterName;
            return true;
        }

        return false;
    }
}
