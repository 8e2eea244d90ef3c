/*
 * Runs the quest journal window and keeps it in step with the HUD and the business cloud window.
 * When the window is created, it initialises every UIQuestJournal child and the area container.
 * Opening it refreshes the areas and quests, hides the cloud window and shows the journal. Closing
 * it brings back the game HUD and reopens the cloud window, undoing what opening did.
 */
using Business;
using Match3Engine;
using UnityEngine;
using UnityEngine.UI;

public class UIQuestJournalWindow : UIBaseJournalWindow
{    
    public UIAnimalAreaContainer areas;

    public UIAccordion uIAccordion;

    protected override void OnEnable()
    {
        base.OnEnable();

        // Clears the journal notification flag every time the window becomes enabled, not only
        // when it is opened.
        GameController.Instance.SetJournalNotificationUpdateNeed(false);
    }

    protected override void CreateWindow()
    {
        base.CreateWindow();

        // Each child journal gets a reference to this window. Children added after creation are
        // not initialised.
        var images = GetComponentsInChildren<UIQuestJournal>();

        foreach(var image in images)
        {
            image.Init(this);
        }

        areas.Init();
    }

    public override void OpenWindow()
    {
        base.OpenWindow();

        // Areas and quests are refreshed before the journal is shown, so it opens with current
        // data.
        UnlockInput();

        UpdateQuests();

        if (UIBusinessCloudManager.Instance != null)
            UIBusinessCloudManager.Instance.CloseWindow();

        OpenJournal();
    }

    public override void CloseWindow()
    {
        base.CloseWindow();

        if (UIMainController.Instance.HasWindow("GameUI"))
        {
            // The HUD is shown again only if a "GameUI" window is registered and resolves to a
            // UIGameWindow.
            var gameUIWindow = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");

            if (gameUIWindow != null)
                gameUIWindow.ShowHUD();
        }

        if (UIBusinessCloudManager.Instance != null)
        {
            UIBusinessCloudManager.Instance.OpenWindow();
        }
    }

    public void OpenJournal()
    {
        questJournal.gameObject.SetActive(true);
        questJournal.OpenJournal(true);
    }

    void UpdateQuests()
    {
        areas.UpdateAreas();
        questJournal.UpdateQuests();
    }
}
