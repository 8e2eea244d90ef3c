/*
 * Holds an ordered queue of cutscene actions plus the conditions that gate it, built from XML and
 * driven frame by frame. ReadXML turns each "action" and "condition" element into a typed object
 * chosen by its "type" attribute. Start marks the stage running and, for quest-owned stages,
 * freezes the scene's characters. Update then runs the queue: completed actions are dropped, and
 * waiting ones start only when no action is in the Running state. Stop and ForceFinish close out
 * what is left and empty the queue, and Stop also releases the characters Start froze.
 * UpdateConditions derives Weight from BaseWeight and the conditions.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using Assets.Scripts.Quests;

namespace Assets.Scripts.Cutscene
{
    public class ActionStage
    {
        /// <summary>
        /// These are the type strings matched against the "type" attribute in ReadXML. They also
        /// hold the name fragment Start uses to exempt characters from freezing.
        /// </summary>
        public class Constants
        {
            /// <summary>
            /// A key creates an action only if ReadXML has a case for it. Keys without a case are
            /// logged as unknown and dropped.
            /// </summary>
            public class ActionConstants
            {
                public const string ANIMATION = "animation";
                public const string CAMERA = "camera";
                public const string GOTO = "goto";
                public const string GOTO_CHARACTERS = "gotocharacters";
                public const string GOTO_POINT = "gotopoint";
                public const string GOTO_RANDOM_POINT = "gotorandompoint";
                public const string GOTO_NAMED_POINT = "gotonamedpoint";
                public const string GOTO_RANDOM_NAMED_POINT = "gotorandomnamedpoint";
                public const string NAVIGATION_ANIMATION = "navigationanimation";
                public const string SHOW_BUBBLE_TEXT = "showbubbletext";
                public const string SHOW_RANDOM_BUBBLE_TEXT = "randomshowbubbletext";
                public const string SHOW_BUBBLE_ICONS = "showbubbleicons";
                public const string SHOW_TEXT = "showtext";
                public const string HIDE_TEXT = "hidetext";
                public const string BUILDING_BUILD = "buildingbuild";
                /// <summary>
                /// In ReadXML, buildingprogress creates the same ActionBuildingBuild as
                /// buildingbuild.
                /// </summary>
                public const string BUILDING_PROGRESS = "buildingprogress";
                public const string BUILDING_CUSTOMIZE = "buildingcustomize";
                public const string BUILDING_OPEN_CUSTOMIZE = "buildingopencustomize";
                public const string BUILDING_FINISH = "buildingfinish";
                public const string BUILDING_SHOP_SKIN = "buildingshopskin";
                public const string PAUSE = "pause";
                public const string PAUSEWHILECHARACTERSMOVE = "pausewhilecharactersmove";             
                public const string DIALOGUE_ANIMATION = "dialogueanimation";
                public const string CHANGE_DIALOGUE_SPRITE = "changedialoguesprite";
                public const string ADD_QUEST = "addquest";
                public const string IDLE_ENABLE = "idleenable";
                public const string SHOW_CUTSCENE = "showcutscene";
                public const string HIDE_CUTSCENE = "hidecutscene";
                public const string ADD_ACTION_STAGE = "addactionstage";
                public const string AUDIO_CLIP = "audioclip";
                public const string UNLOCK_SHOP_ITEM = "setshopitemstatus";
                public const string UNLOCK_TRAINING_ITEM = "unlocktrainingitem";
                public const string BLACK_OUT_SCREEN = "blackoutscreen";
                public const string HIDE_BLACK_OUT_SCREEN = "hideblackoutscreen";
                public const string IDLE_ANIMATIONS = "idleanimations";
                public const string ADD_MAIL = "addmail";
                public const string CAMERA_ZOOM = "camerazoom";
                public const string ADD_CHARACTER = "addcharacter";
                public const string ADD_CHARACTER_WTIH_BOX = "addcharacterwithbox";
                public const string REMOVE_CHARACTER = "removecharacter";
                public const string DAILY_REWARD = "dailyreward";
                public const string CHAPTER_REWARD = "chapterreward";
                public const string ADD_QUEST_NOTIFICATION = "addquestnotification";
                public const string UNLOCK_STORY_PHOTO = "unlockstoryphoto";
                public const string UNLOCK_JOURNAL_FRIEND = "unlockjournalfriend";
                public const string UNLOCK_ANIMAL_AREA_JOURNAL = "unlockanimalareajournal";
                public const string SET_USER_STRING = "setuserstring";
                public const string SET_DIRECTION = "setdirection";
                public const string BOOL_ANIMATION = "boolanimation";
                /// <summary>
                /// Unlike the other keys, this one is mixed case. The switch compares with exact
                /// case, so the XML must spell it exactly this way.
                /// </summary>
                public const string OPEN_JOURNAL = "openJournal";
                public const string GOTO_AND_REMOVE = "gotoandremove";
                public const string SHOW_FUE = "showfue";
                public const string HIDE_FUE = "hidefue";
                public const string UNLOCK_ACHIVEMENT = "unlockachievement";
                public const string SHOW_MAIL = "showmail";
                public const string SHOW_NOTIFICATION = "shownotification";
                public const string SHOW_RATE_US = "showrateus";
                public const string SHOW_LOCATION_COMPLETE_POPUP = "showlocationcompletepopup";
            }

            /// <summary>
            /// Condition type keys. buildinghasskin and buildingcurrentskin both create
            /// ActionConditionBuildingCurrentSkin.
            /// </summary>
            public class ConditionConstants
            {
                public const string TIME_OF_DAY = "timeofday";
                public const string ABSENCE_TIME = "absencetime";
                public const string WINNINGS_TREAK = "winningstreak";
                public const string LOSINGS_TREAK = "losingstreak";
                public const string BUILDING_CREATED = "buildingcreated";
                public const string CURRENT_CHAPTER = "currentchapter";
                public const string MATCH3LEVEL = "match3level";
                public const string QUEST_COMPLETE = "questcomplete";
                public const string NEXT_QUEST_AVAILABLE = "nextquestavailable";
                public const string BUILDING_HAS_SKIN = "buildinghasskin";
                public const string ANIMATOR_BOOL = "animatorbool";
                public const string BUILDING_CURRENT_SKIN = "buildingcurrentskin";
            }

            public class Names
            {
                /// <summary>
                /// Start skips any character whose characterName contains this text, compared as a
                /// case-sensitive substring.
                /// </summary>
                public const string BIRD_NAME = "Bird";
            }
        }

        /// <summary>
        /// Execution follows list order. Update removes entries as they complete, and Stop and
        /// ForceFinish clear the list.
        /// </summary>
        public List<ActionBase> ActionQueue;
        /// <summary>
        /// Every condition must pass for UpdateConditions to report true.
        /// </summary>
        public List<ActionConditionBase> Conditions;

        public Quest ParentQuest;
        /// <summary>
        /// ActionAddActionStage sets this to the character AI and calls TryRenameCharacterName on
        /// it to fill in empty names.
        /// </summary>
        public IActionOwner ActionOwner;

        /// <summary>
        /// Only Quest changes behavior in this class: Start and Stop freeze and release characters
        /// for quest stages alone.
        /// </summary>
        public enum StageType
        {
            Quest,
            Character,
            Final
        }

        /// <summary>
        /// IsRunning gates Update. Start sets it, and Stop clears it and sets IsFinished.
        /// ForceFinish leaves both flags untouched.
        /// </summary>
        public bool IsRunning;
        public bool IsFinished;
        public string Name;
        public string xmlName;
        public string path;

        public StageType Owner = StageType.Quest;

        /// <summary>
        /// BaseWeight is the configured weight, clamped to at most 10 by UpdateConditions. Weight
        /// is the result: equal to BaseWeight when every condition passes, and 0 when one fails.
        /// </summary>
        public int BaseWeight;
        public int Weight;

        /// <summary>
        /// Starts with empty lists and both flags false, so Update does nothing until Start has
        /// run.
        /// </summary>
        public ActionStage()
        {
            ActionQueue = new List<ActionBase>();
            Conditions = new List<ActionConditionBase>();

            IsRunning = false;
            IsFinished = false;
        }

        /// <summary>
        /// The new list holds the same action objects, so both stages share their state.
        /// Conditions, weights, xmlName and path are not copied, and the new stage keeps its own
        /// empty condition list.
        /// </summary>
        public ActionStage Duplicate()
        {
            // Resetting first also changes this stage's own actions, since the copy shares them;
            // an action in mid-run here goes back to Waiting.
            Reset();

            ActionStage newStage = new ActionStage();
            newStage.ActionQueue = new List<ActionBase>(ActionQueue);
            newStage.ParentQuest = ParentQuest;
            newStage.IsRunning = IsRunning;
            newStage.IsFinished = IsFinished;
            newStage.Name = Name;
            newStage.Owner = Owner;
            newStage.ActionOwner = ActionOwner;

            return newStage;
        }

        /// <summary>
        /// Adds a copy of the condition list and both weights to Duplicate's result, and the
        /// condition objects are shared as well.
        /// </summary>
        public ActionStage DuplicateWithConditions()
        {
            ActionStage newStage = this.Duplicate();
            newStage.Conditions = new List<ActionConditionBase>(Conditions);
            newStage.BaseWeight = BaseWeight;
            newStage.Weight = Weight;

            return newStage;
        }

        /// <summary>
        /// Only the state is reset. Actions that were already removed from the queue after
        /// completing are not restored.
        /// </summary>
        public void Reset()
        {
            for (int i = 0; i < ActionQueue.Count; i++)
            {
                ActionQueue[i].CurrentState = ActionBase.State.Waiting;
            }
        }

        /// <summary>
        /// Name and parent quest are set before parsing, so they stay set even if parsing fails.
        /// Returns false only when an exception escapes; an element whose own ReadXml returns false
        /// is dropped without failing the stage.
        /// </summary>
        public bool ReadXML(XmlReader reader, Quest parent, string name)
        {
            Name = name;
            ParentQuest = parent;

            try
            {
                reader.MoveToContent();

                while (reader.Read())
                {
                    #region Action
                    // The action and condition checks are separate ifs in the same pass, each
                    // keyed on the element name and a start-tag node.
                    if (reader.Name == "action" && reader.NodeType == XmlNodeType.Element)
                    {
                        // The subtree reader is handed to the action's own ReadXml. The "type"
                        // attribute is read from the outer reader, which is still on the element's
                        // start tag.
                        XmlReader xr = reader.ReadSubtree();
                        string attrAction = reader.GetAttribute("type");

                        ActionBase action = null;

                        // A missing attribute, or a key with no case below, leaves action null, so
                        // nothing is queued.
                        if (attrAction != null)
                        {
                            switch (attrAction)
                            {
                                case Constants.ActionConstants.ANIMATION:
                                    action = new ActionAnimation();
                                    break;
                                case Constants.ActionConstants.CAMERA:
                                    action = new ActionCamera();
                                    break;
                                case Constants.ActionConstants.GOTO:
                                    action = new ActionGoTo();
                                    break;
                                case Constants.ActionConstants.GOTO_POINT:
                                    action = new ActionGoToPoint();
                                    break;
                                case Constants.ActionConstants.GOTO_RANDOM_POINT:
                                    action = new ActionGoToRandomPoint();
                                    break;
                                case Constants.ActionConstants.GOTO_NAMED_POINT:
                                    action = new ActionGoToNamedPoint();
                                    break;
                                case Constants.ActionConstants.GOTO_RANDOM_NAMED_POINT:
                                    action = new ActionGoToRandomNamedPoint();
                                    break;
                                case Constants.ActionConstants.NAVIGATION_ANIMATION:
                                    action = new ActionAnimWithDirection();
                                    break;
                                case Constants.ActionConstants.SHOW_BUBBLE_TEXT:
                                    action = new ActionShowBubbleText();
                                    break;
                                case Constants.ActionConstants.SHOW_BUBBLE_ICONS:
                                    action = new ActionShowBubbleIcons();
                                    break;
                                case Constants.ActionConstants.SHOW_TEXT:
                                    action = new ActionShowText();
                                    break;
                                case Constants.ActionConstants.HIDE_TEXT:
                                    action = new ActionHideText();
                                    break;
                                case Constants.ActionConstants.BUILDING_BUILD: 
                                    action = new ActionBuildingBuild();
                                    break;
                                case Constants.ActionConstants.BUILDING_PROGRESS: 
                                    action = new ActionBuildingBuild();
                                    break;
                                case Constants.ActionConstants.BUILDING_CUSTOMIZE:
                                    action = new ActionBuildingCustomize();
                                    break;
                                case Constants.ActionConstants.BUILDING_FINISH:
                                    action = new ActionBuildingFinish();
                                    break;
                                case Constants.ActionConstants.PAUSE:
                                    action = new ActionPause();
                                    break;
                                case Constants.ActionConstants.DIALOGUE_ANIMATION:
                                    action = new ActionDialogueAnimation();
                                    break;
                                case Constants.ActionConstants.CHANGE_DIALOGUE_SPRITE:
                                    action = new ActionChangeDialogueSprite();
                                    break;
                                case Constants.ActionConstants.ADD_QUEST:
                                    action = new ActionAddQuest();
                                    break;
                                case Constants.ActionConstants.IDLE_ENABLE:
                                    action = new ActionIdleEnable();
                                    break;
                                case Constants.ActionConstants.SHOW_CUTSCENE:
                                    action = new ActionShowCutScene();
                                    break;
                                case Constants.ActionConstants.HIDE_CUTSCENE:
                                    action = new ActionHideCutScene();
                                    break;
                                case Constants.ActionConstants.BLACK_OUT_SCREEN:
                                    action = new ActionBlackoutScreen();
                                    break;
                                case Constants.ActionConstants.HIDE_BLACK_OUT_SCREEN:
                                    action = new ActionHideBlackoutScreen();
                                    break;
                                case Constants.ActionConstants.IDLE_ANIMATIONS:
                                    action = new ActionIdleAnimations();
                                    break;
                                case Constants.ActionConstants.ADD_MAIL:
                                    action = new ActionAddMail();
                                    break;
                                case Constants.ActionConstants.CAMERA_ZOOM:
                                    action = new ActionCameraZoom();
                                    break;
                                case Constants.ActionConstants.ADD_CHARACTER:
                                    action = new ActionAddCharacter();
                                    break;
                                case Constants.ActionConstants.REMOVE_CHARACTER:
                                    action = new ActionRemoveCharacter();
                                    break;
                                case Constants.ActionConstants.DAILY_REWARD:
                                    action = new ActionDailyReward();
                                    break;
                                case Constants.ActionConstants.CHAPTER_REWARD:
                                    action = new ActionChapterReward();
                                    break;
                                case Constants.ActionConstants.ADD_QUEST_NOTIFICATION:
                                    action = new ActionAddQuestNotification();
                                    break;
                                case Constants.ActionConstants.UNLOCK_STORY_PHOTO:
                                    action = new ActionUnlockStoryPhoto();
                                    break;
                                case Constants.ActionConstants.UNLOCK_JOURNAL_FRIEND:
                                    action = new ActionUnlockJournalFriend();
                                    break;
                                case Constants.ActionConstants.UNLOCK_ANIMAL_AREA_JOURNAL:
                                    action = new ActionUnlockAnimalAreaJournal();
                                    break;
                                case Constants.ActionConstants.SET_USER_STRING:
                                    action = new ActionSetUserString();
                                    break;
                                case Constants.ActionConstants.SET_DIRECTION:
                                    action = new ActionSetDirection();
                                    break;
                                case Constants.ActionConstants.BOOL_ANIMATION:
                                    action = new ActionBoolAnimation();
                                    break;
                                case Constants.ActionConstants.OPEN_JOURNAL:
                                    action = new ActionOpenJournal();
                                    break;
                                case Constants.ActionConstants.GOTO_AND_REMOVE:
                                    action = new ActionGoToAndDelete();
                                    break;
                                case Constants.ActionConstants.SHOW_FUE:
                                    action = new ActionShowFUE();
                                    break;
                                case Constants.ActionConstants.HIDE_FUE:
                                    action = new ActionHideFUE();
                                    break;
                                case Constants.ActionConstants.UNLOCK_ACHIVEMENT:
                                    action = new ActionUnlockAchievement();
                                    break;
                                case Constants.ActionConstants.ADD_ACTION_STAGE:
                                    action = new ActionAddActionStage();
                                    break;
                                default:
                                    {
                                        // Unmatched types are only logged at normal level, and
                                        // parsing continues with the next element.
                                        Debug.LogFormat("Unknown action type: {0}", attrAction);
                                        break;
                                    }
                            }
                        }
                        else
                        {
                            // Reached when the element has no type attribute, so the message shows
                            // the type as empty.
                            Debug.LogFormat("Unknown action type: {0}", attrAction);
                        }

                        // The action is queued only if it parsed. Its ReadXml receives both the
                        // quest and this stage.
                        if (action != null && action.ReadXml(xr, parent, this))
                            ActionQueue.Add(action);
                    }
                    #endregion

                    #region Condition
                    if (reader.Name == "condition" && reader.NodeType == XmlNodeType.Element)
                    {
                        // Same pattern as for actions: the subtree goes to the condition's parser,
                        // and the type comes from the outer reader.
                        XmlReader xr = reader.ReadSubtree();
                        string attrCondition = reader.GetAttribute("type");

                        ActionConditionBase conditional = null;

                        if (attrCondition != null)
                        {
                            switch (attrCondition)
                            {
                                case Constants.ConditionConstants.TIME_OF_DAY:
                                    conditional = new ActionConditionTimeOfDay();
                                    break;
                                case Constants.ConditionConstants.ABSENCE_TIME:
                                    conditional = new ActionConditionAbsenceTime();
                                    break;
                                case Constants.ConditionConstants.WINNINGS_TREAK:
                                    conditional = new ActionConditionWinningStreak();
                                    break;
                                case Constants.ConditionConstants.LOSINGS_TREAK:
                                    conditional = new ActionConditionLosingStreak();
                                    break;
                                case Constants.ConditionConstants.BUILDING_CREATED:
                                    conditional = new ActionConditionBuildingComplite();
                                    break;
                                case Constants.ConditionConstants.CURRENT_CHAPTER:
                                    conditional = new ActionConditionCurrentChapter();
                                    break;
                                case Constants.ConditionConstants.MATCH3LEVEL:
                                    conditional = new ActionConditionMatch3Level();
                                    break;
                                case Constants.ConditionConstants.QUEST_COMPLETE:
                                    conditional = new ActionConditionCompleteQuest();
                                    break;
                                case Constants.ConditionConstants.NEXT_QUEST_AVAILABLE:
                                    conditional = new ActionConditionNextQuest();
                                    break;
                                case Constants.ConditionConstants.BUILDING_HAS_SKIN:
                                    conditional = new ActionConditionBuildingCurrentSkin();
                                    break;
                                case Constants.ConditionConstants.ANIMATOR_BOOL:
                                    conditional = new ActionConditionAnimatorBool();
                                    break;
                                case Constants.ConditionConstants.BUILDING_CURRENT_SKIN:
                                    conditional = new ActionConditionBuildingCurrentSkin();
                                    break;
                                default:
                                    {
                                        Debug.LogFormat("Unknown condition type: {0}", attrCondition);
                                        break;
                                    }
                            }
                        }
                        else
                        {
                            Debug.LogFormat("Unknown condition type: {0}", attrCondition);
                        }

                        // Conditions receive only the subtree and this stage, not the quest.
                        if (conditional != null && conditional.ReadXml(xr, this))
                            Conditions.Add(conditional);
                    }
                    #endregion
                }

                // True even when some elements were skipped as unknown or failed to parse.
                return true;
            }
            catch (System.Exception e)
            {
                // The first escaping exception fails the whole stage. Actions and conditions
                // already added stay in the lists.
                Debug.LogError(e.Message);
            }

            return false;
        }

        /// <summary>
        /// Returns false and changes nothing when the queue is empty. For a quest-owned stage,
        /// every character with an AI, except names containing Bird, has its movement stopped,
        /// waypoints ignored, AI paused and animations reset.
        /// </summary>
        public bool Start()
        {
            if (ActionQueue.Count > 0)
            {
                IsRunning = true;
                IsFinished = false;

                if (Owner == StageType.Quest)
                {
                    // Entries are keyed by name, but only the character value is used here.
                    var characters = MonoSingleton<GameController>.Instance.GetAllCharacters();

                    foreach (KeyValuePair<string, CharacterSystem.BaseCharacter> entry in characters)
                    {
                        // Characters without an AI are left moving.
                        if (entry.Value.CharacterAI == null)
                            continue;

                        if (entry.Value.characterName.Contains(Constants.Names.BIRD_NAME))
                            continue;

                        entry.Value.MovementController.Stop();
						entry.Value.MovementController.SetIgnoreWaypoints(true);
						entry.Value.CharacterAI.Pause(true);
						entry.Value.AnimController.ResetAnimations();
                    }
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Finishes each action still in Running or RunningDetached, then clears the queue, so
        /// waiting actions never start. Always returns true, even with an empty queue.
        /// </summary>
        public bool Stop()
        {
            if (ActionQueue.Count > 0)
            {
                for (int i = 0; i < ActionQueue.Count; i++)
                {
                    // Waiting actions are not finished here; the Clear below discards them without
                    // running them.
                    if (ActionQueue[i].CurrentState == ActionBase.State.Running ||
						ActionQueue[i].CurrentState == ActionBase.State.RunningDetached)
                    {
                        ActionQueue[i].Finish();
                    }
                }
            }
            // Clear and the flag changes happen whatever the queue held, so Stop on an empty stage
            // still marks it finished.
            ActionQueue.Clear();

            IsRunning = false;
            IsFinished = true;

            if (Owner == StageType.Quest)
            {
                var characters = MonoSingleton<GameController>.Instance.GetAllCharacters();

                // Releases every character with an AI, including the names containing Bird that
                // Start skipped.
                foreach (KeyValuePair<string, CharacterSystem.BaseCharacter> entry in characters)
                {
                    if (entry.Value.CharacterAI == null)
                        continue;
                    
                    // The AI is resumed before waypoints are turned back on, the reverse of
                    // Start's order.
                    entry.Value.CharacterAI.Pause(false);
                    entry.Value.MovementController.SetIgnoreWaypoints(false);
                }
            }

            return true;
        }

        /// <summary>
        /// Any action not in the Running state gets ForceFinish; for example, an unstarted
        /// ActionAddCharacter still spawns its character. The queue is then cleared, but IsRunning
        /// and IsFinished are left as they were. The next Update therefore sees an empty running
        /// queue and calls Stop.
        /// </summary>
        public void ForceFinish()
        {
            if (ActionQueue.Count > 0)
            {
                for (int i = 0; i < ActionQueue.Count; i++)
                {
                    if (ActionQueue[i].CurrentState == ActionBase.State.Running)
                    {
                        // Running actions complete through their normal Finish rather than
                        // ForceFinish.
                        ActionQueue[i].Finish();
                    }
                    else
                    {
                        ActionQueue[i].ForceFinish();
                    }
                }
            }
            ActionQueue.Clear();
        }

        public bool UpdateConditions()
        {
            // A BaseWeight of 0 or less disables the stage without touching Weight or updating any
            // condition.
            if (BaseWeight < 1)
            {
                return false;
            }

            // For example, a BaseWeight of 25 is stored back as 10, and Weight becomes 10 if all
            // conditions pass.
            if (BaseWeight > 10)
            {
                BaseWeight = 10;
            }

            // Weight is reset from BaseWeight on every call, so a stage zeroed by a failed
            // condition regains its weight once all conditions pass.
            Weight = BaseWeight;
            for (int i = 0; i < Conditions.Count; i++)
            {
                ActionConditionBase condtional = Conditions[i];
                // Each condition is updated before its state is read, so GetState reflects this
                // call.
                condtional.Update();

                // Stops at the first failing condition, so later conditions are not updated in
                // this call.
                if (!condtional.GetState())
                {
                    Weight = 0;
                    return false;
                }
            }

            return true;
        }

        public void Update()
        {
            if (!IsRunning)
                return;

            // Set only by an action that is still in the Running state after its update.
            // RunningDetached actions therefore do not block the next waiting action.
            bool isHaveRunningActions = false;
            // An emptied queue ends the stage: Stop releases quest characters and sets IsFinished.
            if (ActionQueue.Count == 0)
            {
                Stop();
                return;
            }

            for (int i = 0; i < ActionQueue.Count; i++)
            {
                if (ActionQueue[i].isRunning())
                {
                    // An action may change state inside its own Update, so the Running check comes
                    // afterwards; one that completes this call does not block.
                    ActionQueue[i].Update();
                    if (ActionQueue[i].CurrentState == ActionBase.State.Running)
                        isHaveRunningActions = true;
                }
            }

            // Walks the queue in order. The first Completed action found is removed and the method
            // returns, so there is at most one removal per call and nothing starts in that call.
            // For example, with [Completed A, Waiting B], A is removed now and B starts on the
            // next call.
            for (int i = 0; i < ActionQueue.Count; i++)
            {
                if (ActionQueue[i].CurrentState == ActionBase.State.Completed)
                {
                    ActionQueue.RemoveAt(i);
                    return;
                }
                else
                {
                    // A waiting action starts only when nothing was Running. An action flagged
                    // DoNotWaitForFinish lets the walk continue: with [Waiting A
                    // (DoNotWaitForFinish), Waiting B, Waiting C], A and B start in one call and C
                    // is left for a later call.
                    if (ActionQueue[i].CurrentState == ActionBase.State.Waiting && !isHaveRunningActions)
                    {
                        ActionQueue[i].Start();
                        // Without the flag, the walk stops at the action just started, which keeps
                        // the actions running one at a time in order.
                        if (!ActionQueue[i].DoNotWaitForFinish)
                            break;
                    }
                }
            }
        }
    }
}
