/*
 * Drives a staged tutorial through the quest journal's animal areas: each button handler advances
 * the stage and keeps the journal from being escaped, and starting the quest closes the tutorial
 * and releases the journal.
 */
using Assets.Scripts.Core;
using UnityEngine;

public class UIFUEObjectAnimalAreas : UIFUEObject
{
    public string nameId;
    public string area;
    public string questId;
    public RectTransform lastButtonAnchor;

    private UIQuestJournalWindow _journalWindow;
    private UIQuestElement questElement;

    public override void OnOpen(UIGameFUEWindow fueWindow)
    {
        base.OnOpen(fueWindow);
        // Saves the tutorial in FUE data as soon as it opens, but only when nameId is set.
        if(!string.IsNullOrEmpty(nameId))
            MonoSingleton<StorageController>.Instance.data.fueData.SaveFue(nameId);   
    }

    public void OnJournalButtonClick()
    {
        SwitchStage(1);
        _journalWindow = UIMainController.Instance.GetWindow<UIQuestJournalWindow>("Journal");
        // _journalWindow is assigned only here, so the later handlers rely on this one having run
        // first.
        _journalWindow.PreventWindowEscape(true);
        UIMainController.Instance.GetWindow<UIGameWindow>("GameUI").OpenJournal();
    }

    public void OnAnimalAreaTabClick()
    {
        SwitchStage(2);
        _journalWindow.PreventWindowEscape(true);
    }

    public void OnChoiseAreaClick()
    {
        SwitchStage(3);
        _journalWindow.PreventWindowEscape(true);
    }

    public void OnStartQuestButtonClick()
    {
        // Ignores the click once the tutorial window is hidden, so a repeated click does not close
        // it twice.
        if (!_fueWindow.IsWindowVisible())
        {
            return;
        }

        _fueWindow.CloseWindow();
        _journalWindow.PreventWindowEscape(false);
    }
}
