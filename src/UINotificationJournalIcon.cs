/*
 * Shows the journal icon's badge with the number of quests available today, or "!" when there is
 * exactly one. It stores two values in PlayerPrefs: the area ids behind the last shown badge and
 * whether the badge is still pending. UpdateJournalIcon compares the day's quest areas against
 * that stored list to decide when to relight the badge.
 */
using System.Collections.Generic;
using Assets.Scripts.Quests;
using TMPro;
using UnityEngine;

public class UINotificationJournalIcon : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI number;
    [SerializeField] private GameObject notifier;

    private const string LastAreasIdsKey = "LastAreasIds";
    private const string IsNeedNotificationUpdateKey = "IsNeedNotificationUpdate";
    private readonly char[] NotificationAreaSeparators = {','};
    private List<string> _currentAreasIds = new List<string>();
    private List<string> _tempAreasIds = new List<string>();

    public bool IsNeedNotificationUpdate
    {
        // Defaults to true when the key was never saved, so the badge starts out pending.
        get => PlayerPrefs.GetInt(IsNeedNotificationUpdateKey, 1) == 1;

        set
        {
            notifier.SetActive(value);
            PlayerPrefs.SetInt(IsNeedNotificationUpdateKey, !value ? 0 : 1);
        }
    }

    private List<string> LastAreasIds
    {
        get
        {
            // Refills one shared list on every read, so an earlier result changes too; an empty
            // stored string splits into one empty entry, giving Count 1.
            _tempAreasIds.Clear();
            _tempAreasIds.AddRange(new List<string>(PlayerPrefs.GetString(LastAreasIdsKey, string.Empty)
                .Split(NotificationAreaSeparators)));

            return _tempAreasIds;
        }

        set => PlayerPrefs.SetString(LastAreasIdsKey, string.Join(NotificationAreaSeparators[0].ToString(), value.ToArray()));
    }

    public void UpdateJournalIcon(bool onInit = false)
    {
        var quests = MonoSingleton<QuestSystem>.Instance.GetCurrentChapter().GetCurrentDay().GetAvailableQuests();
        _currentAreasIds.Clear();

        foreach (Quest quest in quests)
        {
            _currentAreasIds.Add(quest.AnimalAreaPack.Id);
        }

        foreach (Quest quest in quests)
        {
            // Relights when the id count changed while pending, when any quest's area is not in
            // the stored list, or on init while pending; it stops at the first match since the
            // result is the same for every quest.
            if (LastAreasIds.Count != _currentAreasIds.Count && IsNeedNotificationUpdate
                || !LastAreasIds.Contains(quest.AnimalAreaPack.Id)
                || (onInit && IsNeedNotificationUpdate))
            {
                if (quests.Count == 1)
                {
                    number.text = "!";
                }
                else
                {
                    number.text = quests.Count.ToString();
                }
                
                LastAreasIds = _currentAreasIds;
                IsNeedNotificationUpdate = true;
                break;
            }
        }
    }
}
