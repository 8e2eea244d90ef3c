/*
 * A group gathers quests that share a group id, in the order they were added. The status queries
 * return the first quest in that order with the wanted status, so list order is the play order
 * within the group. Counting helpers report completion and add up match-3 levels across the group.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

namespace Assets.Scripts.Quests
{
    public class QuestGroup
    {
        /// <summary>
        /// Filled through AddQuest during parsing. Other classes also read it directly.
        /// </summary>
        public List<Quest> _quests = new List<Quest>();
        public QuestGroup(string groupId)
        {
            this.GroupId = groupId;
        }

        public string GroupId { get; private set; }

        public bool IsSingleQuestGroup()
        {
            return _quests.Count == 1;
        }

        public void AddQuest(Quest quest)
        {
            _quests.Add(quest);
        }

        public Quest GetAvalailableQuest()
        {
            for (var i = 0; i < _quests.Count; i++)
            {
                if (_quests[i].Status == Quest.State.Available)
                {
                    return _quests[i];
                }
            }
            return null;
        }

        public Quest GetAvalailableOrLockedQuest()
        {
            for (var i = 0; i < _quests.Count; i++)
            {
                if (_quests[i].Status == Quest.State.Available || _quests[i].Status == Quest.State.Locked)
                {
                    return _quests[i];
                }
            }
            return null;
        }

		/// <summary>
		/// Skips quests that are not events quests and quests marked autostart, then returns the
		/// first remaining Available quest, or null.
		/// </summary>
		public Quest GetAvalailableEventsQuest()
		{
			for (var i = 0; i < this._quests.Count; i++)
			{
				if (!this._quests[i].EventsQuest)
				{
					continue;
				}
				if (_quests[i].Autostart)
				{
					continue;
				}
				if (_quests[i].Status == Quest.State.Available)
				{
					return _quests[i];
				}
			}
			return null;
		}

        public int GetGuestsCount()
        {
            return _quests.Count;
        }

        public int GetCompletedGuestsCount()
        {
            return _quests.Count(q => q.Status == Quest.State.Complete);
        }

        /// <summary>
        /// An empty group counts as completed here as well.
        /// </summary>
        public bool GroupIsCompleted()
        {
            return _quests.Count == _quests.Count(q => q.Status == Quest.State.Complete);
        }

        /// <summary>
        /// Each quest adds its stored level minus one, which is the number of levels already
        /// passed. For example, stored levels 3 and 1 give 2 + 0 = 2.
        /// </summary>
        public int GetCompletedMatch3Levels()
        {
            int tmp = 0;
            foreach (Quest q in _quests)
            {
                tmp += (q.GetMatch3Level() - 1);
            }
            return tmp;
        }


        /// <summary>
        /// Adds the MaxLevel of each quest before the named one, then currentLevel for that quest.
        /// For example, MaxLevels 5 and 4 followed by the current quest at level 2 give 11. If the
        /// id is not in the group, the result is the full total.
        /// </summary>
        public int GetCurrentLevel(string currentQuestId, int currentLevel)
        {
            int tmp = 0;
            foreach (Quest q in _quests)
            {
                if (q.Id == currentQuestId)
                {
                    tmp += currentLevel;
                    break;
                }
                else {
                    tmp += q.MaxLevel;
                }
            }
            return tmp;
        }

        public int GetTotalMatch3Levels()
        {
            int tmp = 0;
            foreach (Quest q in _quests)
            {
                tmp += q.MaxLevel;
            }
            return tmp;
        }

        /// <summary>
        /// First() throws InvalidOperationException on an empty group.
        /// </summary>
        public string GetTitle()
        {
            return _quests.First().Title;
        }

        public Quest GetFirst()
        {
            return _quests.First();
        }

    }
}
