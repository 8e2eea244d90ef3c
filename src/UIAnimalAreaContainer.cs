/*
 * Keeps a pooled list of UI rows in step with the journal's animal areas. UpdateAreas first drops
 * rows whose quest pack is complete, then adds a row for every area in the current day's available
 * quests, alternates their odd flag, and selects the area that owns the next additional-type
 * level. Selecting an area stores its AnimalAreaData as the controller's active data and remembers
 * its key, which OnReturnFromQuestJournal uses to restore the selection after a full exit.
 */
using Assets.Scripts.Quests;
using Match3Engine;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class UIAnimalAreaContainer : UIContainerWithPool<UIAnimalAreaObject, JournalAnimalArea>
{

	[HideInInspector]
	public string currentKey;

	[HideInInspector]
	public UIQuestJournal uiQuestJournal;

	public Transform businessArea;
	public Transform businessBtn;

	private void Awake()
	{
		uiQuestJournal = GetComponent<UIQuestJournal>();
	}

	protected override string GetKey(JournalAnimalArea origin)
	{
		return origin.Id;
	}

	public void UpdateAreas()
	{
		var journalAnimalAreas = MonoSingleton<GameController>.Instance.Journal.GetJournalAnimalAreas();

		foreach (var area in journalAnimalAreas.Values)
		{
			// Areas with no quest pack are skipped in both passes.
			if (!MonoSingleton<QuestSystem>.Instance.AnimalAreaPacks.ContainsKey(area.Id))
				continue;

			var animalAreaPack = MonoSingleton<QuestSystem>.Instance.AnimalAreaPacks[area.Id];
			if (animalAreaPack.PackIsComplete())
            {
                if (Contains(area))
                {
                    Remove(area);
                    var uiArea = GetByOrigin(area);
                    if (uiArea != null)
                    {
                        // The row is destroyed with a no-op completion callback.
                        uiArea.DestroyItem(delegate { });
                    }

                    // Clearing the key stops OnReturnFromQuestJournal from reselecting a finished
                    // area.
                    if (currentKey == area.Id)
                        currentKey = null;
                }
                continue;
            }
		}
		var avialableQuests = MonoSingleton<QuestSystem>.Instance.GetCurrentChapter().GetCurrentDay().GetAvailableQuests();
		bool odd = true;

		var level = MonoSingleton<GameController>.Instance.GetNextLevel(Match3Type.Additional);
		var firstLevel = MonoSingleton<QuestSystem>.Instance.AllQuests[level.Key];
		foreach (var animalAreaInDay in avialableQuests)
		{
			var origin = journalAnimalAreas[animalAreaInDay.AnimalAreaPack.Id];
			if (!MonoSingleton<QuestSystem>.Instance.AnimalAreaPacks.ContainsKey(origin.Id))
				continue;

			if (!Contains(origin))
			{
				Add(origin);
				// Moving the business entry last after each insert keeps it below all area rows.
				businessArea.SetAsLastSibling();
			}

			var uiArea = GetByOrigin(origin);
          
			uiArea.UpdateObject();
			// Rows alternate starting with true: first row odd, second not, third odd.
			uiArea.odd = odd;

			odd = !odd;
              
			// The area owning the quest of the next additional level is selected as the active
			// one.
			if (firstLevel.AnimalAreaPack.Id == origin.Id)
			{
				OnChoiseArea(origin.Id, uiArea);
			}

			uiArea.uiAreaContainer = this;

		}
		var secToStart = MonoSingleton<AdvertisementManager>.Instance.GetTimeLeftByType(PlayType.OnScene);
		// Shown only when the on-scene ad timer has already passed and building is available; a
		// time left of -1 shows it, 0 hides it.
		businessArea.gameObject.SetActive(secToStart < 0 && MonoSingleton<GameController>.Instance.BuildManager.available);

	}

	public void OnExitFromAnimalQuestJournal()
	{
        MonoSingleton<GameController>.Instance.AnimalAreaController.activeData = null;
		// Hides the journal logic and its object, then this container.
		uiQuestJournal.SetActive(false);
		uiQuestJournal.gameObject.SetActive(false);
		gameObject.SetActive(false);
	}

	public void OnReturnFromQuestJournal()
	{
		// Exiting first clears the active data; reselecting currentKey afterwards puts it back.
		OnExitFromAnimalQuestJournal();
		uiQuestJournal.gameObject.SetActive(true);
		gameObject.SetActive(true);
		if (!string.IsNullOrEmpty(currentKey))
			OnChoiseArea(currentKey);
	}

	public void OnChoiseArea(string key)
	{
		var origin = MonoSingleton<GameController>.Instance.Journal.GetAnimalArea(key);
		var area = GetByOrigin(origin);

		OnChoiseArea(key, area);
	}
	
	public void OnChoiseArea(string key, UIAnimalAreaObject uiAreaOject)
	{
		AnimalAreaData data;
		// An unknown key returns early, leaving both the active data and currentKey as they were.
		if (!MonoSingleton<GameController>.Instance.AnimalAreaController.TryGetData(key, out data))
		{
			return;
		}

		MonoSingleton<GameController>.Instance.AnimalAreaController.activeData = data;

		currentKey = key;
	}

}
