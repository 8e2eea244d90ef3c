/*
 * Keeps one UI element per quest group of the current quest pack, keyed by the group's GroupId in
 * _list. SetQuestPack clears all elements when the pack changes; AddAvialableQuests and
 * AddNewQuest then create elements under elementsRoot from elementTemplate, and
 * RemoveCompletedQuests and RemoveElement take them out again. Adding a group that is already
 * shown refreshes its element instead of duplicating it. Each new element gets a back reference to
 * this container, and separators are toggled so the newest element hides its own while the one
 * before it shows its own.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Quests;
using UnityEngine;

public class UIQuestsContainer : MonoBehaviour
{
	public UIQuestElement elementTemplate;
	public RectTransform elementsRoot;
	public UIAnimalAreaObject uiAreaObject;

	/// <summary>
	/// Maps GroupId to its element; every add and remove checks this dictionary first, so a group
	/// has at most one element.
	/// </summary>
	public Dictionary<string, UIQuestElement> _list = new Dictionary<string, UIQuestElement>();
	protected List<QuestGroup> _availableQuests = new List<QuestGroup>();
	protected List<QuestGroup> _availableEventsQuests = new List<QuestGroup>();
	protected List<QuestGroup> _completedQuests = new List<QuestGroup>();

	private UIPool<UIQuestElement> _elementsPool;
	private int _previosQuestsCount;

    public BaseQuestPack QuestPack { get; protected set; }

    public void SetQuestPack(BaseQuestPack questPack)
	{
		// Elements are cleared only when a different pack is set; setting the same pack again
		// keeps them.
		if (QuestPack != questPack)
		{
			RemoveAllQuests();
		}
		
		QuestPack = questPack;
	}

	public virtual void AddAvialableQuests(bool needAnimation)
	{
		// Replaces the cached list with the pack's available or locked groups; groups already
		// shown are only refreshed by AddQuestElement.
		_availableQuests = QuestPack.GetAvailableOrLockedQuestGroups();

		foreach (var availableQuest in _availableQuests)
		{
			AddQuestElement(availableQuest, needAnimation);
		}
	}

	public void UpdateAllTexts()
	{
		foreach (KeyValuePair<string, UIQuestElement> keyValuePair in _list)
		{
			keyValuePair.Value.UpdateTexts();
		}
	}

	public void RemoveAllQuests()
	{
		// Groups are copied into a list first because RemoveQuestElement removes from _list, and
		// changing a Dictionary while enumerating it throws. Elements whose group is null are
		// skipped and stay in _list.
		var availableQuests = _list.Where(o => o.Value.GetQuestGroup() != null).Select(x => x.Value.GetQuestGroup()).ToList();
		foreach (var qGroup in availableQuests)
		{
			RemoveQuestElement(qGroup);
		}
	}

	public void RemoveCompletedQuests()
	{
		// Completed groups are removed with animation, so each element runs its own DestroyItem
		// instead of being destroyed at once.
		_completedQuests = QuestPack.GetCompletedQuestGroups();

		foreach (var completedQuest in _completedQuests)
		{
			RemoveQuestElement(completedQuest, true);
		}
	}

	public int GetCompletedQuestsCount()
	{
		return QuestPack.GetCompletedQuestGroups().Count;
	}

	public void AddNewQuest(QuestGroup questGroup)
	{
		AddQuestElement(questGroup);
	}

	public UIQuestElement GetFirstQuestElement()
	{
		// First throws InvalidOperationException when no element exists.
		return _list.First().Value;
	}
	
	public UIQuestElement GetQuestElement(string questId)
	{
		// The indexer throws KeyNotFoundException for an id that has no element.
		return _list[questId];
	}

	public void RemoveElement(UIQuestElement questElement)
	{
		RemoveQuestElement(questElement.GetQuestGroup());
	}
	
	protected void AddQuestElement(QuestGroup questGroup, bool needAnimation = false)
	{
		if (!_list.ContainsKey(questGroup.GroupId))
		{
			var item = Instantiate(elementTemplate.gameObject).GetComponent<UIQuestElement>();
			// worldPositionStays false keeps the template's local layout under the new parent.
			item.transform.SetParent(elementsRoot, false);
			item.uiQuestsContainer = this;
			item.gameObject.SetActive(true);
			item.SetQuestGroup(questGroup);
			// The new element starts without a separator and the element enumerated last before it
			// turns its separator on, so separators sit between elements.
			item.separator.SetActive(false);

			if (_list.Count > 0)
			{
				_list.Last().Value.separator.SetActive(true);
			}
			
			_list.Add(questGroup.GroupId, item);
			
			if (needAnimation)
			{
				item.PlaySpawnAnimation();	
			}
		}
		else
		{
			// An existing group keeps its element and only refreshes its current quest.
			_list[questGroup.GroupId].UpdateCurrentQuest();
		}
	}

	protected void RemoveQuestElement(QuestGroup questGroup, bool needAnimation = false)
	{
		if (_list.ContainsKey(questGroup.GroupId))
		{
			UIQuestElement item = _list[questGroup.GroupId];
			// The entry leaves _list before destruction, so a later add of the same group builds a
			// fresh element even if DestroyItem delays the removal.
			_list.Remove(questGroup.GroupId);
			if (needAnimation)
			{
				item.DestroyItem();
			}
			else
			{
				Destroy(item.gameObject);
			}
		}
	}
}
