/*
 * Journal window for one animal area. On open it loads the area's quest pack into the quest
 * container, shows the day label and fills a daily progress bar. On close it shows the game HUD
 * again if that window exists. AnimalArea is the area last chosen in the journal.
 */
using Assets.Scripts.Quests;
using TMPro;
using UnityEngine;

public class UIAnimalAreaWindow : UIBaseJournalWindow
{
    public AnimalAreaData AnimalArea { get; set; }

    public UIAnimalQuestsContainer questsContainer;
    public UIProgressBar dailyQuestProgress;
    public TMP_Text DayNumberText;

    protected override void CreateWindow()
    {
        base.CreateWindow();
    }

    public override void OpenWindow()
    {
        base.OpenWindow();
        // The area the player chose in the journal (UIAnimalAreaContainer.OnChoiseArea).
        AnimalArea = MonoSingleton<GameController>.Instance.AnimalAreaController.activeData;
        UpdateQuests();
    }

    public override void CloseWindow()
    {
        base.CloseWindow();

        if (UIMainController.Instance.HasWindow("GameUI"))
        {
            UIGameWindow gameUI = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
            if (gameUI != null)
            {
                gameUI.ShowHUD();
            }
        }
    }

    private void UpdateQuests()
    {
        // Without an area nothing is refreshed, and the container keeps its previous contents.
        if (AnimalArea == null)
        {
            Debug.LogError("AnimalArea == null");
            return;
        }

        AnimalAreaPack pack = MonoSingleton<QuestSystem>.Instance.GetAnimalAreaPack(AnimalArea.key);

        questsContainer.SetQuestPack(pack);
        // The day label's language key is built from the area key, giving one text per area.
        DayNumberText.text = Language.Get(string.Format("Day.{0}", AnimalArea.key), "Quests");

        questsContainer.UpdateAllTexts();
        questsContainer.AddAvialableQuests(false);
        questsContainer.RemoveCompletedQuests();
        

        int questCompletedCount = pack.GetCompletedQuestsCount();
        float questCompleted = 0f;
        if (questCompletedCount > 0)
        {
            // The third value is one less than the completed count, floored at 0: 3 completed
            // gives 2, and 0 completed stays 0.
            questCompleted = questCompletedCount - 1;
        }

        int questRow = pack.GetTotalQuestsCount();

        dailyQuestProgress.SetData(questRow, questCompletedCount, questCompleted, false);
    }

    public void OnPlayButton()
    {
        CloseWindow();
    }
}
