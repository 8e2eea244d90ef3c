/*
 * Represents one quest: its settings parsed from XML, its status, and an optional timer tied to a
 * building. Status starts Locked. QuestSystem counts prerequisites into RequiredQuests, and
 * MakeAvailable lowers that count as each prerequisite finishes. Complete either launches a
 * match-3 level while the quest still has levels to play, or calls CompleteQuest. CompleteQuest
 * marks the quest done, queues its finish actions, unlocks the quests in QuestsOnFinish, completes
 * any newly available autostart quests, reports analytics and saves. Timer state lives in
 * Duration, _endTime and TimerActive, measured in the integer timestamps from DateTimeUtils.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Xml;
using Assets.Scripts.Analytics;
using Assets.Scripts.Core;
using Assets.Scripts.Cutscene;
using Assets.Scripts.Quests;
using UnityEngine;
using ActionManager = Assets.Scripts.Cutscene.ActionManager;

namespace Assets.Scripts.Quests
{
	public class Quest
	{
		public enum State
		{
			Locked,
			Available,
			Building,
			Complete
		}
	    /// <summary>
	    /// Ids of quests unlocked when this quest completes. The entry NEXTDAY instead moves the
	    /// current chapter to its next day.
	    /// </summary>
	    public List<string> QuestsOnFinish = new List<string>();
		public string MiniId;
		public string Id;
        public string GroupId;
		/// <summary>
		/// Number of unfinished prerequisites. QuestSystem.UpdateQuestsRelations sets it, and
		/// MakeAvailable decreases it and makes the quest Available once it reaches 0 or below.
		/// </summary>
		public int RequiredQuests;
		public List<Quest> RequiredQuestsList = new List<Quest>();
        public string Title;
        public string ActionsOnFinish = string.Empty;
        public string IconId;
        public bool isSpecialIdle;
        /// <summary>
        /// Number of match-3 levels tied to this quest. Zero means none, and Complete then finishes
        /// the quest directly.
        /// </summary>
        public int MaxLevel;
        /// <summary>
        /// Keeps the parsed duration, while Duration is the live value that a timer sets to 0 once
        /// it is done or skipped.
        /// </summary>
        public int DurationTotal;
        public int Duration;
      private  State status;

        public Quest.State Status
        {
            get { return status; }
            set { status = value; }
        }
		public AnimalAreaPack AnimalAreaPack;
        public string TimedBuilding;
        public string SpeedupCharacter;
		public bool TimerActive;
        public bool Autostart;
		public bool EventsQuest;
        public bool IsAfterMatch3{ get; private set; }
		/// <summary>
		/// Timestamp at which the running timer ends. StartTimer sets it to now plus Duration, and
		/// RestartTimer sets it from saved progress.
		/// </summary>
		int _endTime;

		public Quest()
		{
		}

      

		public Quest(AnimalAreaPack aPack)
		{
			AnimalAreaPack = aPack;
		}

		public static int GetCurrentTimestamp()
		{
			return DateTimeUtils.GetCurrentTime();
		}

		public static Quest ReadXml(XmlReader reader, AnimalAreaPack pack)
		{
			Quest res = new Quest(pack);
			ReadXml(reader, ref res);

			return res;
		}

		protected static void ReadXml(XmlReader reader, ref Quest q)
		{
			reader.MoveToContent();
			q.Id = reader.GetAttribute("id");
		    // The short id is the number that the string-to-number library maps the full id to,
		    // stored as text.
		    q.MiniId = ResourceManager.GetStringToNumberLibrary().KeyToId(q.Id).ToString();
		    // Without a groupId attribute the quest forms its own group, keyed by its id.
		    q.GroupId = reader.GetAttribute("groupId") ?? q.Id;
		    q.IconId = reader.GetAttribute("icon");
			// The questsOnFinish attribute is required, since Split is called on it directly. Ids
			// are separated by commas and are not trimmed.
			q.QuestsOnFinish = new List<string>(reader.GetAttribute("questsOnFinish").Split(','));
			q.Title = reader.GetAttribute("title");
			// A missing numeric attribute converts to 0, and a missing boolean attribute converts
			// to false.
			q.Duration = Convert.ToInt32(reader.GetAttribute("duration"));
		    q.DurationTotal = q.Duration;
            q.ActionsOnFinish = reader.GetAttribute("onfinish");
		    q.Autostart = Convert.ToBoolean(reader.GetAttribute("autostart"));
		    q.EventsQuest = Convert.ToBoolean(reader.GetAttribute("eventsquest"));
		    q.isSpecialIdle = Convert.ToBoolean(reader.GetAttribute("specialidle"));
		    q.SpeedupCharacter = reader.GetAttribute("speedupcharacter");
		    q.MaxLevel = Convert.ToInt32(reader.GetAttribute("maxLevel"));
		    // Every parsed quest starts Locked. UpdateQuestsRelations later makes the quests with
		    // no prerequisites Available.
		    q.Status = Quest.State.Locked;
        }

        /// <summary>
        /// Runs after the finish-action queue ends and unsubscribes itself, so it fires once per
        /// subscription. Unless a timer is running, it completes the next available quest in the
        /// same group. If none is left, the quest has match-3 levels and its area has no available
        /// quests, it opens the journal.
        /// </summary>
        private void OnFinishActionQueue()
	    {
            MonoSingleton<GameController>.Instance.UpdateJournalIcon();
            ActionManager.OnQueueFinished -= OnFinishActionQueue;

		    if (QuestSystem.Instance.AllQuestGroups.ContainsKey(this.GroupId) && !TimerActive)
		    {
		        var group = QuestSystem.Instance.AllQuestGroups[this.GroupId];
		        var availableQuest = group.GetAvalailableQuest();
		        if (availableQuest != null)
		        {
                    availableQuest.Complete(false);
		        }
		        else if (this.MaxLevel > 0 && this.AnimalAreaPack.GetAvailableQuests().Count == 0)
                {
                    UIQuestJournalWindow window = MonoSingleton<UIMainController>.Instance.GetWindow<UIQuestJournalWindow>("Journal");
                    if (window != null)
                    {
                        UIGameWindow gameWindow = MonoSingleton<UIMainController>.Instance.GetWindow<UIGameWindow>("GameUI");
                        if (gameWindow != null)
                        {
                            gameWindow.OpenJournal();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A zero duration completes the quest at once. Otherwise the named building starts its
        /// timed build and the end time becomes now plus Duration; for example, a Duration of 120
        /// at timestamp 1000 gives 1120. Progress is then saved.
        /// </summary>
        public void StartTimer()
		{
            if (Duration == 0)
            {
                Complete();
			    return;
            }
            TimerActive = true;
			var locations = GameController.Instance.Locations;
			var building = locations.GetBuildingByName(TimedBuilding);
			if (building == null)
			{
				return;
			}
			building.StartTimedBuild(this);
			_endTime = GetCurrentTimestamp() + Duration;
            QuestSystem.Instance.SaveProgress();
        }

		/// <summary>
		/// Resumes a saved timer. Duration becomes the time left, clamped to at least 1 so that an
		/// elapsed timer still counts as running and finishes on the next Update. Example: endTime
		/// 500 at time 520 gives -20, which is stored as 1.
		/// </summary>
		public void RestartTimer (int endTime)
		{
            if(string.IsNullOrEmpty(TimedBuilding))
            {
                return;
            }

			var locations = GameController.Instance.Locations;
			var building = locations.GetBuildingByName(TimedBuilding);

			if (building == null)
			{
			     return;
            }

			_endTime = endTime;
            TimerActive = true;
			Duration = endTime - GetCurrentTimestamp();
            if (Duration <= 0)
            {
                Duration = 1;
            }

            building.StartTimedBuild(this);
        }

        /// <summary>
        /// Returns 0 for a finished or instant quest, meaning no timer is pending.
        /// </summary>
        public int GetEndTime()
		{
            if (Duration == 0)
            {
                return 0;
            }
            return _endTime;
		}

		/// <summary>
		/// Clamped at 0, so a timer that has already passed reports no time left rather than a
		/// negative value.
		/// </summary>
		public int GetRemainingTime()
		{
			var remainingTime = _endTime - GetCurrentTimestamp();
			if (remainingTime < 0)
			{
				return 0;
			}
			return remainingTime;
		}

		public int GetSkipPrice()
		{
            int remainingSeconds = GetRemainingTime();
			return ResourceManager.GetGameSettings().GetSpeedUpPrice(remainingSeconds);
		}


		/// <summary>
		/// The skip price is charged first; if the coins cannot be spent, nothing changes and false
		/// is returned. On success Duration becomes 0, so Update ignores the quest from then on,
		/// and the building is told that its timer ran out.
		/// </summary>
		public bool SkipTimer()
		{
			var skipPrice = GetSkipPrice();

            if (GameController.Instance.TrySpendCoins(skipPrice))
			{
				Duration = 0;
				var locations = GameController.Instance.Locations;
				var building = locations.GetBuildingByName(TimedBuilding);
				if (building == null)
				{
					return true;
				}
				building.BuildTimerTimeout(true);
                TimerActive = false;
                QuestSystem.Instance.SaveProgress();
                return true;
			}
			return false;
		}


		public string GetQuestIconName()
		{
		    return IconId;
		}

		/// <summary>
		/// Polled each tick through the chapter and day, and acts only once the end time has
		/// passed. With no building found, the quest completes here. With a building, the
		/// building's timeout handles it, and setting Duration to 0 stops further polling.
		/// </summary>
		public void Update()
		{
			if (!TimerActive || Duration == 0)
			{
				return;
			}

			if (_endTime < GetCurrentTimestamp())
			{
                if (TimedBuilding != string.Empty)
                {
				    var locations = GameController.Instance.Locations;
				    var building = locations.GetBuildingByName(TimedBuilding);
				    if (building == null)
				    {
					    TimerActive = false;
					    Complete();
                    }
				    else {
					    building.BuildTimerTimeout();
	                    TimerActive = false;
	                    Duration = 0;
                    }
				}
			}
		}

        private static Regex _questPostFixRegex = new Regex("_[A-Z]{1}$");

        /// <summary>
        /// Marks the quest as finished from match-3 play. It completes the quest only when the
        /// stored level number exceeds the maximum level that GameController reports for it.
        /// </summary>
        public void CompleteAfterMatch3()
        {
            IsAfterMatch3 = true;

            var match3Level = GameController.Instance.GetMatch3Data(Id, Match3Engine.Match3Type.Additional);
            var maxestLevel = GameController.Instance.GetMaxMatch3Level(match3Level.key, match3Level.t);
            if (ResourceManager.GetGeneralSettings().DebugMode)
                Debug.LogFormat("FINISH QUEST {0} AFTER MATCH3 level {1}/{2}",Id,match3Level.l,maxestLevel);
            if(match3Level.l > maxestLevel)
                CompleteQuest();
        }

        public int GetMatch3Level()
        {
            var data = GameController.Instance.GetMatch3Data(Id, Match3Engine.Match3Type.Additional);
            return data.l;
        }

        public void StartMatch3Level()
        {
            var window = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
            window.OnStartQuestMatch3ButtonClick(this);           
        }

        /// <summary>
        /// A quest with this one id shows a blocking popup and does not progress. Otherwise, when
        /// free quests are off and MaxLevel is above 0, a stored level of at most MaxLevel starts a
        /// match-3 level. For example, with MaxLevel 3, level 2 starts play, while level 4
        /// completes the quest directly.
        /// </summary>
        public void Complete(bool forceComplete = false, bool saveWhenComplete = true)
		{
		    if (Id == "L2_Q5_NewFaces")
		    {
                UIMaxMatch3LevelPopup window = MonoSingleton<UIMainController>.Instance.GetWindow<UIMaxMatch3LevelPopup>("MaxMatch3LevelPopup");
                window.blockType = UIMaxMatch3LevelPopup.BlockProgressType.Level;
                window.OpenPopup(x => { });
                return;
		    }

            CommonEventsSender.Quest(AnimalAreaPack.Id, Id, "available", false);
            var matchOnFinishedEnable = !ResourceManager.GetGameSettings().isFreeQuests;

            if ( GetMatch3Level() <= MaxLevel && MaxLevel > 0 && matchOnFinishedEnable)
            {
                StartMatch3Level();
            }
            else
            {
                CompleteQuest(forceComplete, saveWhenComplete);
            }
        }

	    /// <summary>
	    /// Walks QuestsOnFinish in order. NEXTDAY advances the day, and each id found in AllQuests
	    /// loses one prerequisite through MakeAvailable and is reported as available.
	    /// </summary>
	    private void MakeAvailableAllQuests(bool forceComplete = false)
	    {
	        var q = QuestSystem.Instance;
	        foreach (var f in QuestsOnFinish)
	        {
                if (f == "NEXTDAY")
	            {
                    q.GetCurrentChapter().NextDay(forceComplete);
	            }
                if (q.AllQuests.ContainsKey(f))
                {
                    q.AllQuests[f].MakeAvailable();
                    CommonEventsSender.Quest(QuestSystem.Instance.GetQuestByName(q.AllQuests[f].Id).AnimalAreaPack.Id,
                        q.AllQuests[f].Id, "available", false);

                    if (q.AllQuests[f].Id == "L0_Q8_Welcome")
                    {
                        TrackerEventSender.CompletedArea();
                        AdjustEventsSender.CompletedArea();
                    }
                }
            }
        }
		/// <summary>
		/// On a quest that is already complete, this logs an error and passes the call on to the
		/// next available quest in its group instead.
		/// </summary>
		public void CompleteQuest(bool forceComplete = false, bool saveWhenComplete = true)
		{
		    TimedBuilding = string.Empty;
            if (Status == State.Complete)
		    {
                Debug.LogErrorFormat("Quest status complete {0}", Id);
		        var group = QuestSystem.Instance.AllQuestGroups[GroupId];
		        var availableQuest = group.GetAvalailableQuest();
		        if (availableQuest != null)
		        {
		            availableQuest.Complete(forceComplete, saveWhenComplete);
		        }
                return;
            }
			Status = State.Complete;
			TimerActive = false;

			// Finish actions run only when the action manager exists and the quest has an onfinish
			// script. OnFinishActionQueue is subscribed only when that script loads, and
			// forceComplete skips all of its stages at once.
			if (ActionManager.Instance != null && ActionsOnFinish != string.Empty)
			{
			    if (ActionManager.Instance.ReadFromScriptableObject(ActionsOnFinish, this, !Autostart))
			    {
			        ActionManager.Instance.AddQuestFinishFinalActions(this);
			        ActionManager.OnQueueFinished += OnFinishActionQueue;
                    ActionManager.Instance.Start();
                    if (forceComplete)
                    {
                        ActionManager.Instance.PassAllStagesImmediately();
                    }
                }
            }
            bool isLocationCompleted = false;
		    // The chapter id is read before unlocking. If it has changed afterwards, NEXTDAY moved
		    // past the last day into a new chapter, and that is reported as a completed location.
		    string preChapterId = QuestSystem.Instance.GetCurrentChapter().Id;
            MakeAvailableAllQuests(forceComplete);
            QuestSystem.Instance.RunZeroQuests();
			if (preChapterId != QuestSystem.Instance.GetCurrentChapter().Id)
			{
                isLocationCompleted = true;
            }
            CommonEventsSender.Quest(QuestSystem.Instance.GetQuestByName(Id).AnimalAreaPack.Id, Id, "passed", isLocationCompleted);

			var data = GameController.Instance.GetMatch3Data(Id, Match3Engine.Match3Type.Additional);
		    // Sets the quest's match-3 level record to MaxLevel + 1, one past its last level.
		    data.l = MaxLevel+1;

            if (saveWhenComplete)
            {
                var progress = MonoSingleton<StorageController>.Instance.Progress;
                progress.Match3Key = Id;
                MonoSingleton<StorageController>.Instance.SaveAll(true);
            }
        }

		/// <summary>
		/// Complete quests are left unchanged. Example: a quest named by two prerequisites starts
		/// with RequiredQuests 2, drops to 1 when the first finishes, and becomes Available when
		/// the second finishes.
		/// </summary>
		public void MakeAvailable(bool execute = true)
		{
            if (Status == State.Complete)
            {
                return;
            }
            RequiredQuests--;
			if (RequiredQuests <= 0)
			{
				Status = State.Available;
			}
		}

        [Obsolete("Method1 is deprecated, please use public animalAreaPack")]
        public string GetAreaId()
        {
            // Looks the quest up by id in each area pack and returns the key of the first pack
            // that contains it, or null.
            foreach (var animalAreaPack in QuestSystem.Instance.AnimalAreaPacks)
            {
                if(animalAreaPack.Value.Quests.ContainsKey(Id))
                    return animalAreaPack.Key;
            }
            return null;
        }
    }
}
