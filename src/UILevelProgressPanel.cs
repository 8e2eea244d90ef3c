/*
 * Match-3 level HUD panel that shows the level number, the moves left or the time left, and one
 * collect-goal slot per chip id. Slots are created by AddSlot and looked up by GetSlot; ResetAll
 * destroys them, while HideCollectSlots only hides them. UpdateLevelData reads the level from the
 * quest system and shows the quest and file ids only when the game settings mark a test build.
 */
using System.Collections.Generic;
using Assets.Scripts.Quests;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UILevelProgressPanel : MonoBehaviour
{
    public TMP_Text LevelNumLabel;
    public TMP_Text QuestId;
    public TMP_Text LevelId;
    public TMP_Text MovesCountLabel;
    public TMP_Text TimeLeftLabel;
    public Transform CollectSlotsContainer;
    public GameObject CollectSlotTemplate;
    
    /// <summary>
    /// One slot per chip id; AddSlot uses Dictionary.Add, so a repeated id throws
    /// ArgumentException.
    /// </summary>
    Dictionary<int, UICollectTaskInfo> _slots = new Dictionary<int, UICollectTaskInfo>();

    public void Show()
    {
        if (!isActiveAndEnabled)
            gameObject.SetActive(true);
    }

    public void Hide()
    {
        if (isActiveAndEnabled)
            gameObject.SetActive(false);
    }

    public void HideCollectSlots()
    {
        foreach (var keyValuePair in _slots)
        {
            keyValuePair.Value.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Returns early while no GameController exists, leaving the labels unchanged.
    /// </summary>
    public void UpdateLevelData()
    {
        if (!GameController.HasInstance)
            return;
        QuestGroup questGroupByQuestName = MonoSingleton<QuestSystem>.Instance.GetQuestGroupByQuestName(Match3Engine.LevelLoadController.QuestId);
		LevelNumLabel.text = questGroupByQuestName.GetCurrentLevel(Match3Engine.LevelLoadController.QuestId, Match3Engine.LevelLoadController.LevelNumber).ToString();
		QuestId.gameObject.SetActive(MonoSingleton<GameController>.Instance.GameSettings.IsTest);
		LevelId.gameObject.SetActive(MonoSingleton<GameController>.Instance.GameSettings.IsTest);
		QuestId.text = string.Format(Match3Engine.LevelLoadController.QuestId, Match3Engine.LevelLoadController.LevelNumber);
		LevelId.text = Match3Engine.LevelLoadController.GetFileName(Match3Engine.LevelLoadController.LevelNumber, Match3Engine.LevelLoadController.QuestId);
    }

    public void SetMovesCount(int count)
    {
        // Negative counts are ignored, and the label keeps its last value.
        if (count < 0)
            return;
        MovesCountLabel.text = count.ToString();
    }

    public void SetTimeLeft(float time)
    {
        // Negative time is clamped, so it shows "00:00".
        TimeLeftLabel.text = ToTimerFormat(Mathf.Max(0, time));
    }

    /// <summary>
    /// Example: 125.7 gives minutes 2 and seconds 5, so "02:05". Minutes are not capped, so 6000
    /// seconds give "100:00".
    /// </summary>
    string ToTimerFormat(float t)
    {
        string s = string.Empty;
        int minutes = Mathf.FloorToInt(t / 60);
        int secoundes = Mathf.FloorToInt(t - minutes * 60);
        s += minutes;

        if (s.Length < 2)
            s = "0" + s;

        s += ":";
        if (secoundes.ToString().Length < 2)
            s += "0";

        s += secoundes;

        return s;
    }

    /// <summary>
    /// Only one of the moves and timer containers is shown at a time.
    /// </summary>
    public void SetTimeLimitMode(bool enabled)
    {
        MovesCountLabel.transform.parent.gameObject.SetActive(!enabled);
        TimeLeftLabel.transform.parent.gameObject.SetActive(enabled);
    }

    public void ResetAll()
    {
        foreach (var keyValuePair in _slots)
        {
            Destroy(keyValuePair.Value.gameObject);
        }
        _slots.Clear();
    }

    public UICollectTaskInfo AddSlot(int chipId)
    {
        var go = Instantiate(CollectSlotTemplate, CollectSlotsContainer, false);
        var slot = go.GetComponent<UICollectTaskInfo>();

        slot.SetIcon(chipId);

        _slots.Add(chipId, slot);
        return slot;
    }

    public UICollectTaskInfo GetSlot(int id)
    {
        UICollectTaskInfo ret;
        // Returns null when no slot exists for the id.
        return _slots.Count > 0 && _slots.TryGetValue(id, out ret) ? ret: null;
    }
}
