/*
 * Fills the list with every available or locked quest group of the pack, one element per group.
 */
using Assets.Scripts.Quests;
using UnityEngine;
using UnityEngine.UI;
using Match3Engine;

public class UIAnimalQuestsContainer : UIQuestsContainer
{
	public override void AddAvialableQuests(bool needAnimation)
	{
		_availableQuests = QuestPack.GetAvailableOrLockedQuestGroups();
        foreach (QuestGroup group in _availableQuests)
        {
            AddQuestElement(group, needAnimation);
        }
	}
}
