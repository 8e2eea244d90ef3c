/*
 * Base for containers of quests read from XML. A subclass implements ReadXml and ReadQuests and
 * registers each parsed quest through AddQuest, which files it both by quest id and under its
 * group id, creating the group the first time that id appears. The static Create builds an
 * instance and parses it in one step. The other members are queries that filter the two
 * dictionaries by Quest.Status. RunZeroQuests completes autostart quests that are already
 * available, and Update passes a tick on to every quest.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Linq;

namespace Assets.Scripts.Quests
{
    public abstract class BaseQuestPack
    {
        public string Id;
        public string Title;
        /// <summary>
        /// Keyed by Quest.Id. AddQuest uses Dictionary.Add, which throws on a repeated key, so each
        /// quest id must be unique within one pack.
        /// </summary>
        public Dictionary<string, Quest> Quests = new Dictionary<string, Quest>();
        /// <summary>
        /// Keyed by group id. Each group keeps its quests in the order AddQuest received them, and
        /// that order decides which quest the group reports as available.
        /// </summary>
        public Dictionary<string, QuestGroup> QuestGroups = new Dictionary<string, QuestGroup>();

        public abstract void ReadXml(XmlReader reader);

        public virtual string GetTextId()
        {
            return Id;
        }

        public abstract void ReadQuests(XmlReader reader);

        /// <summary>
        /// Needs a parameterless constructor. The object it returns has already run ReadXml on the
        /// given reader.
        /// </summary>
        public static T Create<T>(XmlReader reader) where T : BaseQuestPack, new()
        {
            var a = new T();
            a.ReadXml(reader);
            return a;
        }

        public List<Quest> GetAvailableQuests()
        {
            var res = new List<Quest>();
            foreach (var x in Quests.Values)
            {
                if (x.Status == Quest.State.Available)
                {
                    res.Add(x);
                }
            }
            return res;
        }

        public int GetAvailableQuestsCount()
        {
            var res = 0;
            foreach (var x in Quests.Values)
            {
                if (x.Status == Quest.State.Available)
                {
                    res++;
                }
            }
            return res;
        }

        public virtual List<QuestGroup> GetAvailableQuestGroups()
        {
            var availGroups = new List<QuestGroup>();
            foreach (var queGr in QuestGroups.Values)
            {
                // A group counts as available when any of its quests is Available, not only its
                // first one.
                if (queGr.GetAvalailableQuest() != null)
                {
                    availGroups.Add(queGr);
                }
            }
            return availGroups;
        }

        public virtual List<QuestGroup> GetAvailableOrLockedQuestGroups()
        {
            var availGroups = new List<QuestGroup>();
            foreach (var queGr in QuestGroups.Values)
            {
                if (queGr.GetAvalailableOrLockedQuest() != null)
                {
                    availGroups.Add(queGr);
                }
            }
            return availGroups;
        }

        public List<Quest> GetCompletedQuests()
        {
            var res = new List<Quest>();
            foreach (var x in Quests.Values)
            {
                if (x.Status == Quest.State.Complete)
                {
                    res.Add(x);
                }
            }
            return res;
        }

        public List<QuestGroup> GetCompletedQuestGroups()
        {
            var res = new List<QuestGroup>();
            foreach (var queGr in QuestGroups.Values)
            {
                // A group is complete when its count of complete quests equals its size. An empty
                // group also qualifies, since 0 equals 0.
                if (queGr._quests.Count(x => x.Status == Quest.State.Complete) == queGr._quests.Count)
                {
                    res.Add(queGr);
                }
            }
            return res;
        }

        /// <summary>
        /// Completes each quest that is both Available and marked Autostart, and passes
        /// forceComplete on to Quest.Complete.
        /// </summary>
        public void RunZeroQuests(bool forceComplete = false)
        {
            foreach (var x in Quests.Values)
            {
                if (x.Status == Quest.State.Available)
                {
                    if (x.Autostart)
                    {
                        x.Complete(forceComplete);
                    }
                }
            }
        }

        public void Update()
        {
            foreach (var x in Quests.Values)
            {
                x.Update();
            }
        }

        public int GetTotalQuestsCount()
        {
            return Quests.Count;
        }

        public int GetCompletedQuestsCount()
        {
            return Quests.Count(x => x.Value.Status == Quest.State.Complete);
        }

        /// <summary>
        /// True when every quest is Complete. With no quests both counts are 0, so an empty pack
        /// counts as complete.
        /// </summary>
        public bool PackIsComplete()
        {
            return GetTotalQuestsCount() == GetCompletedQuestsCount();
        }

        /// <summary>
        /// Called while parsing. The group id comes from the quest, and Quest.ReadXml falls back to
        /// the quest id when the XML has no groupId, so an ungrouped quest forms a single-quest
        /// group.
        /// </summary>
        protected void AddQuest(Quest quest)
        {
            Quests.Add(quest.Id, quest);
            var questGrId = quest.GroupId;
            if (!QuestGroups.ContainsKey(questGrId))
            {
                QuestGroups.Add(questGrId, new QuestGroup(questGrId));
            }
            QuestGroups[questGrId].AddQuest(quest);
        }
    }
}
