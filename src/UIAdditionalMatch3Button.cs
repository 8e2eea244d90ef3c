/*
 * Shows the next additional match-3 level as a button with area and quest icons and a running
 * level number. It refreshes when enabled and again each time the action queue finishes. It keeps
 * the level key that a click passes to the game window, and listeners added through OnClick run
 * after that start request.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Cutscene;
using Assets.Scripts.Quests;
using Match3Engine;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIAdditionalMatch3Button : MonoBehaviour
{
    /// <summary>
    /// Set by UpdateCore. It names the quest group for the icons and is the value a click sends to
    /// the game window.
    /// </summary>
    private string key;
    private int level;
    public Button button;
    public TMP_Text numberText;
    public Image questIcon;
    public Image areaIcon;

    public Match3Type type = Match3Type.Additional;
    
    public void OnEnable()
    {
        UpdateCore();
        // The subscription lasts until OnDisable, so a disabled button stops refreshing.
        ActionManager.OnQueueFinished += UpdateCore;
    }

    private void UpdateCore()
    {
        KeyValuePair<string, int> levelInfo = GameController.Instance.GetNextLevel(type);
        level = levelInfo.Value;
        key = levelInfo.Key;
        QuestGroup questGroup = QuestSystem.Instance.GetQuestGroupByQuestName(key);

        // The label counts all completed match-3 levels plus one, not the level value kept above.
        // With 7 levels completed it reads 8.
        numberText.text = (GameController.Instance.GetAllCompletedM3Level() + 1).ToString();
        // Both icons come from the first quest in the group.
        areaIcon.sprite = AssetBundlesLoader.Instance.GetResourceAsset<Sprite>("commonresources", "UI/AreasIcons", questGroup.GetFirst().AnimalAreaPack.Id, "png", true);
        questIcon.sprite = AssetBundlesLoader.Instance.GetResourceAsset<Sprite>("commonresources", "UI/QuestIcons", questGroup.GetFirst().GetQuestIconName(), "png", true);
    }

    public void OnDisable()
    {
        ActionManager.OnQueueFinished -= UpdateCore;
    }

    public event Action OnClick
    {
        remove
        {
            System.Action newEvent;
            System.Action oldEvent;
            // The new delegate list is built from a snapshot of bck and swapped in only if bck
            // still holds that snapshot; otherwise the loop retries.
            do
            {
                oldEvent = bck;
                newEvent = (System.Action)System.Delegate.Remove(oldEvent, value);
            } while (System.Threading.Interlocked.CompareExchange(ref bck, newEvent, oldEvent) != oldEvent);
        }
        add
        {
            System.Action newEvent;
            System.Action oldEvent;
            do
            {
                oldEvent = bck;
                newEvent = (System.Action)System.Delegate.Combine(oldEvent, value);
            } while (System.Threading.Interlocked.CompareExchange(ref bck, newEvent, oldEvent) != oldEvent);
        }
    }

    private System.Action bck;

    public void OnClickButton()
    {
        if (TestFunctionality.HasInstance)
        {
            TestFunctionality.Instance.isUseTestPlayLevel = false;
        }
        UIMainController.Instance.GetWindow<UIGameWindow>("GameUI").OnStartMatch3ButtonClick(key);
        EventHelper.SafeCall(bck);
    }
}
