/// <summary>
/// As soon as the tutorial opens, opens the quest journal and locks it against escape; the close
/// button unlocks the journal and then closes the tutorial window.
/// </summary>
public class UIFUEObjectHistoryPhotos : UIFUEObject
{
    private UIQuestJournalWindow _journalWindow;

    public override void OnOpen(UIGameFUEWindow fueWindow)
    {
        base.OnOpen(fueWindow);

        _journalWindow = UIMainController.Instance.GetWindow<UIQuestJournalWindow>("Journal");
        _journalWindow.PreventWindowEscape(true);
        UIMainController.Instance.GetWindow<UIGameWindow>("GameUI").OpenJournal();
    }

    public void OnCloseButtonClick()
    {
        _journalWindow.PreventWindowEscape(false);
        _fueWindow.CloseWindow();
    }
}
