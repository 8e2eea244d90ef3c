/*
 * Runs the quest journal panel. It refreshes each animal area's quest list from the quest system,
 * decides per quest pack whether a progress change should animate, and handles the complete,
 * speed-up, finish and play buttons forwarded from quest elements. Init must run before any
 * handler, since they all act on parentWindow. Per-pack counts of remaining quests are kept only
 * in memory and compared between UpdateQuests calls.
 */
using System.Collections.Generic;
using Assets.Scripts.Quests;
using Core;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Events;

public class UIQuestJournal : MonoBehaviour
{
    public UIAnimalAreaContainer AnimalAreaContainer;

    public Canvas canvasScrollView;
    public GameObject[] onJournalEnableClose;
    public GameObject[] onJournalEnableOpen;

    [HideInInspector] public UIBaseJournalWindow parentWindow;
    [HideInInspector] public List<UIAdditionalMatch3Button> match3Buttons;

    private BaseQuestPack _lastPack = null;
    protected int _prevQuestsDifference = 0; // NO NEED to Save in DB
    private Dictionary<BaseQuestPack, int> _prevQuestsDifferences = new Dictionary<BaseQuestPack, int>(); // NO NEED to Save in DB

    private void OnEnable()
    {
        // Opening the journal clears its notification badge and scrolls the list to its bottom.
        MonoSingleton<GameController>.Instance.UINotificationController.RemoveNotifier(UINotificationNames.Names.JournalNode, string.Empty);
        ScrollToBottom();
    }

    public void ScrollToBottom()
    {
        var scoll = canvasScrollView.gameObject.GetComponent<ScrollRect>();
        // Forcing a canvas update first lets the ScrollRect see the current content size. A
        // normalized vertical position of 0 is the bottom.
        Canvas.ForceUpdateCanvases();
        scoll.verticalNormalizedPosition = 0;
        Canvas.ForceUpdateCanvases();
    }

    /// <summary>
    /// Данные инициализируются только один раз при инициализации данного окна
    /// </summary>
    public virtual void Init(UIBaseJournalWindow window)
    {
        parentWindow = window;
    }

    public virtual void SetActive(bool active)
    {
        // Each call with true adds another handler to every button, and a matching call with false
        // removes one.
        foreach (UIAdditionalMatch3Button matchButtons in match3Buttons)
        {
            if (active)
            {
                matchButtons.OnClick += OnPlayButtonClick;
            }
            else
            {
                matchButtons.OnClick -= OnPlayButtonClick;
            }
        }
    }

    /// <summary>
    /// Обновление заданий
    /// </summary>
    public virtual void UpdateQuests()
    {
        // обновление тайлов
        foreach (UIAnimalAreaObject uiObject in AnimalAreaContainer.GetAllItems().Values)
        {
            BaseQuestPack pack = MonoSingleton<QuestSystem>.Instance.AnimalAreaPacks[uiObject.data.key];
            uiObject.questsContainer.SetQuestPack(pack);

            if (_lastPack != pack)
            {
                _lastPack = pack;
            }

            // This is the number of quests remaining in the pack: for example, 10 total and 7
            // completed gives 3.
            int needQuestsDifference = pack.GetTotalQuestsCount() - pack.GetCompletedQuestsCount();
            int prevDifference;
            // The shared field is loaded with this pack's stored count, updated by
            // PreviosQuestCompleted, then stored back, so each pack keeps its own history.
            _prevQuestsDifference = _prevQuestsDifferences.TryGetValue(pack, out prevDifference) ? prevDifference : 0;
            bool needAnimation = PreviosQuestCompleted(needQuestsDifference);
            _prevQuestsDifferences[pack] = _prevQuestsDifference;
            uiObject.questsContainer.UpdateAllTexts();
            uiObject.questsContainer.AddAvialableQuests(needAnimation);
            uiObject.questsContainer.RemoveCompletedQuests();
        }
    }

    public void OpenJournal(bool open)
    {
        if (open)
        {
            canvasScrollView.enabled = false;
            canvasScrollView.enabled = true;
        }

        foreach (var obj in onJournalEnableClose)
        {
            obj.SetActive(!open);
        }
        foreach (var obj in onJournalEnableOpen)
        {
            obj.SetActive(open);
        }

    }

    /// <summary>
    /// Вызывается для определения анимации заполнения индикатора
    /// </summary>
    protected virtual bool PreviosQuestCompleted(int needQuests)
    {
        // The first time a pack is seen (stored 0), the count is only recorded. Remaining counts
        // of 5, then 4, then 4 give false, true, false. A count that drops to 0 is stored as 0, so
        // the next call treats the pack as seen for the first time.
        if (_prevQuestsDifference == 0)
        {
            _prevQuestsDifference = needQuests;
            return false;
        }
        if (_prevQuestsDifference != needQuests)
        {
            _prevQuestsDifference = needQuests;
            return true;
        }
        return false;
    }

    public virtual void OnButtonComplete(UIQuestElement element)
    {

        MonoSingleton<QuestSystem>.Instance.SaveProgress();

        // Elements that stay visible complete at once. The others first run the start animation
        // with input blocked, and its callback performs the same switch and completion.
        if (!element.ShouldHideQuestElement())
        {
            parentWindow.SwitchWindow(string.Empty);
            element.Quest.Complete(false, true);
            return;
        }

        parentWindow.BlockInput();
        element.PlayStartQuestAnimation(() =>
        {
            parentWindow.UnlockInput();
            parentWindow.SwitchWindow(string.Empty);
            element.Quest.Complete(false, true);
        });
    }

    public virtual void OnSpeedUpButton(UIQuestElement element)
    {
        bool success = element.Quest.SkipTimer();

        // On success the row is refreshed and the window closed. On failure the bank popup opens
        // with a callback that does nothing.
        if (success)
        {
            element.UpdateElement();
            parentWindow.CloseWindow();
        }
        else
        {
            UIBankPopup bankPopup = UIMainController.Instance.GetWindow<UIBankPopup>("BankPopup");

            bankPopup.OpenPopup(x =>
            {
            });
        }

    }

    public virtual void OnButtonFinish(UIQuestElement element)
    {
        parentWindow.SwitchWindow(string.Empty);
        element.Quest.Complete(false, true);
    }

    public virtual void OnButtonFinish(QuestGroup group)
    {
        // The test play flag is cleared only when a TestFunctionality instance exists, before the
        // group's available quest is completed.
        if (MonoSingleton<TestFunctionality>.HasInstance)
        {
            MonoSingleton<TestFunctionality>.Instance.isUseTestPlayLevel = false;
        }

        parentWindow.SwitchWindow(string.Empty);
        group.GetAvalailableQuest().Complete(false, true);
    }

    /// <summary>
    /// SetActive(true) subscribes this to every match3 button.
    /// </summary>
    public virtual void OnPlayButtonClick()
    {
        parentWindow.CloseWindow();
    }
}
