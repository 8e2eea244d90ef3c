/*
 * Overrides StartInteract to complete the quest named by questId directly, skipping Init and
 * Action.
 */
using UnityEngine;

using Assets.Scripts.Quests;


public class BuildingInteractQuestModifier : BuildingInteractModifier
{
    public string questId;

    public override void StartInteract()
    {
        Debug.Log(questId);
        Quest quest = QuestSystem.Instance.GetQuestByName(questId);
        quest.Complete();
    }
}
