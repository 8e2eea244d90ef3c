/*
 * Completes every quest named in quests, looking each one up in QuestSystem and calling
 * CompleteQuest(true, true). Start goes straight to Finish. Finish and ForceFinish both run their
 * base first and then complete the quests.
 */
using System.Collections.Generic;
using Assets.Scripts.Cutscene;
using Assets.Scripts.Quests;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
    public class ActionQuestForceComplete : ActionBase
    {
        public List<string> quests;

        public override void Start()
        {
            base.Start();
            Finish();
        }

        public override void Finish()
        {
            Debug.Log("Finish");
            base.Finish();
            // The quests are completed after base.Finish, so this action is already finished when
            // they complete.
            CompleteQuests(quests);
        }

        public override void ForceFinish()
        {
            Debug.Log("ForceFinish");
            base.ForceFinish();
            CompleteQuests(quests);
        }

        private void CompleteQuests(List<string> quests)
        {
            foreach (var questName in quests)
            {
                Quest quest = QuestSystem.Instance.GetQuestByName(questName);
                quest.CompleteQuest(true, true);
            }
        }
    }
}
