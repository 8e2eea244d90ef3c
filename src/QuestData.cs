/*
 * Saves the quest state as compact entries and replays it onto the quest system after loading.
 * Update records the current chapter and day and every quest that is not Locked, storing each name
 * as an id through the string-to-number library. Apply first rebuilds quest relations, then
 * restores each saved status. For completed quests it makes their follow-up quests available, a
 * timed build's timer is restarted from its saved end time and building, and it finally restores
 * chapter and day.
 */
using System.Collections.Generic;
using Assets.Scripts.Quests;
using System;

[Serializable]
public class QuestData : BaseData
{
    [Serializable]
    public struct SQuest
    {
        public string n;
        public Quest.State s;
        public int e;
        public string b;

        /// <summary>
        /// Converts between the readable quest key and the short id kept in n, so only n goes into
        /// the save.
        /// </summary>
        public string Name
        {
            get { return ResourceManager.GetStringToNumberLibrary().IdToKey(n); }
            set { n = ResourceManager.GetStringToNumberLibrary().KeyToId(value); }
        }

    }

    public string currentChapter = "training";
    public int currentDay = 1;

    public List<SQuest> quests = new List<SQuest>();

    public QuestData()
    {

    }

    public override void Update()
    {
        currentChapter = QuestSystem.Instance.CurrentChaperId;
        currentDay = QuestSystem.Instance.GetCurrentChapter().CurrentDayId;
        quests.Clear();

        foreach (var v in QuestSystem.Instance.AllQuests)
        {
            // Locked quests are not written; on load they keep whatever status the quest system
            // already gives them.
            if (v.Value.Status == Quest.State.Locked)
            {
                continue;
            }
                

            SQuest quest = new SQuest();
            quest.Name = v.Value.Id;
            quest.s = v.Value.Status;
            quest.e = v.Value.GetEndTime();
            quest.b = v.Value.TimedBuilding;
            quests.Add(quest);
        }
    }

    public override void Apply()
    {
        var dict = QuestSystem.Instance.AllQuests;
        QuestSystem.Instance.UpdateQuestsRelations();
        for (var i = 0; i < quests.Count; i++)
        {
            var q = quests[i];
            var quest = QuestSystem.Instance.GetQuestByName(q.Name);
            
            // Saved quests that the quest system no longer knows are skipped.
            if (quest == null)
            {
                continue;
            }
            quest.Status = q.s;
            if (q.s == Quest.State.Complete)
            {
                foreach (var c in quest.QuestsOnFinish)
                {
                    if (dict.ContainsKey(c))
                        dict[c].MakeAvailable(false);
                }
            }
            // A timed build still running or waiting for its tap goes on from its saved end time.
            if (!string.IsNullOrEmpty(q.b))
            {
                quest.TimedBuilding = q.b;
                quest.RestartTimer(q.e);
            }
        }

        QuestSystem.Instance.CurrentChaperId = currentChapter;
        QuestSystem.Instance.GetCurrentChapter().CurrentDayId = currentDay;
    }
}
