/*
 * Displays the current quest of one quest group as a journal row and forwards its button presses
 * to the quest journal. SetQuestGroup must run first: it stores the group, then UpdateCurrentQuest
 * picks the group's available-or-locked quest, swaps the icon and name only when that quest has
 * changed, and refreshes the buttons and texts. Button handlers and animations reach the journal
 * and its window through uiQuestsContainer, so that field must be assigned before any of them
 * runs. The spawn and close animations block window input until their tweens finish.
 */
using System;
using System.Linq;
using Assets.Scripts.Quests;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// UI элемент для задания
/// Содержит кнопку:
/// OnButtonCompleteClick    -    Задание выполнено (выполнено условие)
/// </summary>
public class UIQuestElement : MonoBehaviour, IPoolableObject
{
    /// <summary>
    /// This is set from code, not the Inspector. The path to the journal and its window runs
    /// through it.
    /// </summary>
    [HideInInspector] public UIQuestsContainer uiQuestsContainer;
    public Image questImageBackground;
    public Image questImage;
    public Material mtGray;
    public TMPro.TMP_Text questTitleAvialbaleText;
    public TMPro.TMP_Text questTitleLockedText;

    public GameObject avialable;
    public GameObject locked;
    
    public Color iconLockedColor;
    public Color iconAvialableColor;

    public GameObject separator;

    public Quest Quest { get; protected set; }
    
    private QuestGroup _questGroup;

    private void Awake()
    {
        
    }

    public void SetQuestGroup(QuestGroup questGroup)
    {
        _questGroup = questGroup;
        UpdateCurrentQuest();
    }

    public QuestGroup GetQuestGroup()
    {
        return _questGroup;
    }

    public void UpdateCurrentQuest()
    {
        Quest currentQuest = _questGroup.GetAvalailableOrLockedQuest();
        // Comparing first avoids reloading the icon when the group still points at the same quest.
        if (Quest != currentQuest)
        {
            SetQuest(currentQuest);
        }
        
        UpdateElement();
    }
    
    public void OnButtonCompleteClick()
    {
        uiQuestsContainer.uiAreaObject.uiQuestJournal.OnButtonComplete(this);
    }

    public void OnSpeedUpButtonClick()
    {
        uiQuestsContainer.uiAreaObject.uiQuestJournal.OnSpeedUpButton(this);
    }
    
    public void OnButtonFinishClick()
    {
        uiQuestsContainer.uiAreaObject.uiQuestJournal.OnButtonFinish(this);
    }
    
    public void UpdateElement()
    {
        UpdateButtons();
        UpdateTexts();
    }

    /// <summary>
    /// Обновляет тексты в элементе
    /// </summary>
    public void UpdateTexts()
    {
        // A group title takes precedence over the quest's own "{Id}.Title" key. The available and
        // locked labels both get the same text.
        if (_questGroup != null)
        {
            questTitleAvialbaleText.text = Language.Get(_questGroup.GetTitle(), "Quests");
            questTitleLockedText.text = Language.Get(_questGroup.GetTitle(), "Quests");
        }
        else if (Quest != null)
        {
            questTitleAvialbaleText.text = Language.Get($"{Quest.Id}.Title", "Quests");
            questTitleLockedText.text = Language.Get($"{Quest.Id}.Title", "Quests");
        }
    }

    /// <summary>
    /// Returns true only for untimed quests in a group with at most one guest left uncompleted.
    /// With 3 guests, 1 completed gives false and 2 completed gives true.
    /// </summary>
    public bool ShouldHideQuestElement()
    {
        if (Quest.DurationTotal > 0)
            return false;
        int guestsCount = _questGroup.GetGuestsCount();
        int completedGuests = _questGroup.GetCompletedGuestsCount();
        if (completedGuests < guestsCount - 1)
            return false;
        return true;
    }

    private void SetQuest(Quest quest)
    {
        Quest = quest;
        name = quest.Id;

        // A missing icon leaves the sprite null, and the image is disabled rather than drawing a
        // blank.
        Sprite questSprite = MonoSingleton<AssetBundlesLoader>.Instance.GetResourceAsset<Sprite>(
            "commonresources", "UI/QuestIcons", quest.GetQuestIconName(), "png", true);
        questImage.sprite = questSprite;
        questImage.enabled = questSprite != null;

        UpdateTexts();
    }

    private void UpdateButtons()
    {
        Quest.State questState = Quest.Status;

        // States other than Available and Locked leave the previous visuals in place.
        switch (questState)
        {
            case Quest.State.Available:
                questImage.material = Graphic.defaultGraphicMaterial;
                questImageBackground.material = Graphic.defaultGraphicMaterial;
                avialable.gameObject.SetActive(true);
                locked.gameObject.SetActive(false);
                questImageBackground.color = iconAvialableColor;
                questImage.color = iconAvialableColor;
                break;
            case Quest.State.Locked:
                questImage.material = mtGray;
                questImageBackground.material = mtGray;
                avialable.gameObject.SetActive(false);
                locked.gameObject.SetActive(true);
                questImageBackground.color = iconLockedColor;
                questImage.color = iconLockedColor;
                break;
        }
    }

    public void PlaySpawnAnimation()
    {
        uiQuestsContainer.uiAreaObject.uiQuestJournal.parentWindow.BlockInput();
        // The element starts at zero scale before the "spawn" DOTweenAnimation plays. Window input
        // stays blocked until that tween completes.
        transform.localScale = Vector3.zero;
        DOTweenAnimation tweener = GetComponents<DOTweenAnimation>().FirstOrDefault(o => o.id == "spawn");
        tweener.tween.OnComplete(() =>
        {
            uiQuestsContainer.uiAreaObject.uiQuestJournal.parentWindow.UnlockInput();
        }).Play();
        MonoSingleton<AudioManager>.Instance.PlayDefaultUISound("ui_task");
    }

    public void PlayStartQuestAnimation(Action onCompleted)
    {
        // No animation runs here. The callback is invoked at once, before the sound plays, so
        // callers continue synchronously.
        onCompleted.Invoke();
        MonoSingleton<AudioManager>.Instance.PlayDefaultUISound("ui_task_get");
    }

    public void DestroyItem()
    {
        uiQuestsContainer.uiAreaObject.uiQuestJournal.parentWindow.BlockInput();
        // Scale is reset to one before the "close" tween is appended to a sequence. Input stays
        // blocked until the sequence completes.
        transform.localScale = Vector3.one;

        DOTweenAnimation closeAnim = GetComponents<DOTweenAnimation>().FirstOrDefault(o => o.id == "close");

        DOTween.Sequence()
            .Append(closeAnim.tween)
            .OnComplete(() =>
            {
                Debug.Log("ON COMPLETE DestroyItem " + Time.frameCount);
                Destroy(gameObject);

                // After the element is removed, the accordion recomputes its height in its current
                // open state.
                UnityEngine.UI.UIAccordionElement uiAccordionElement =
                    uiQuestsContainer.uiAreaObject.accordionElement;
                uiAccordionElement.UpdateHeight(uiAccordionElement.isOn);

                uiQuestsContainer.uiAreaObject.uiQuestJournal.parentWindow.UnlockInput();
            })
            .Play();
        MonoSingleton<AudioManager>.Instance.PlayDefaultUISound("ui_task");
    }

    /// <summary>
    /// These are IPoolableObject members, and they do nothing for this element.
    /// </summary>
    public void Reset()
    {

    }

    public void InitPool()
    {

    }
}
