/*
 * Drives a tutorial step in three stages. A journal click opens the quest journal, stops it from
 * being escaped, and waits until it is fully open. It then scrolls the journal to the bottom and
 * moves taskAnchor onto the journal's business button every frame. A business-button click opens
 * the business window and keeps getMoneyAnchor on that window's button. The get-money click
 * collects the money, sets enable to end both tracking loops, and closes the tutorial window.
 */
using System.Collections;
using UnityEngine;

public class UIFUEObjectOpenBusiness : UIFUEObject
{
    private UIQuestJournalWindow _journalWindow;
    private Transform businessBtn;
    private bool enable;

    private UIBusinessWindow _uiBusinessWindow;
    public RectTransform taskAnchor;
    public RectTransform getMoneyAnchor;

    private void Awake()
    {
        GameController.Instance.BuildManager.available = true;
    }

    public void OnJournalButtonClick()
    {
        SwitchStage(1);
        _journalWindow = UIMainController.Instance.GetWindow<UIQuestJournalWindow>("Journal");
        _journalWindow.PreventWindowEscape(true);

        //force open journal
        UIGameWindow gameWindow = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
        gameWindow.ForceOpenJournal();

        // businessBtn is set only after the journal is fully open, so the tracking loop skips
        // frames until then.
        WaitWhile waitLoadWindow = new WaitWhile(()=> !_journalWindow.IsWindowCompletelyOpen());
        InvokeHelper.Invoke(SwitchToFirstStage, waitLoadWindow);

        StartCoroutine("BusinessBtnAnchor");
    }

    IEnumerator BusinessBtnAnchor()
    {
        while (!enable)
        {
            if (businessBtn)
            {
                taskAnchor.position = businessBtn.position;
            }
            yield return null;
        }
    }

    IEnumerator BusinessButtonAnchor()
    {
        while (!enable)
        {
            if (_uiBusinessWindow)
            {
                getMoneyAnchor.position = 
                    _uiBusinessWindow.button.transform.position;
            }
            else
            {
                Debug.Log("_uiBusinessWindow is Null!");
            }
            yield return null;
        }
    }

    void SwitchToFirstStage()
    {
        _journalWindow.areas.uiQuestJournal.ScrollToBottom();
        businessBtn = _journalWindow.areas.businessBtn;
    }

    public void OnBtnBusinessClick()
    {
        SwitchStage(2);
        OpenBusinessWindow();
        StartCoroutine("BusinessButtonAnchor");
    }

    public void OnButtonGetMoneyClick()
    {
        if (_uiBusinessWindow)
        {
            _uiBusinessWindow.GetMoney();
        }
        // Setting enable ends both anchor coroutines on their next frame, even when no business
        // window was found.
        enable = true;
        if (_journalWindow != null)
        {
            _journalWindow.PreventWindowEscape(false);
        }
        _fueWindow.CloseWindow();
    }

    private void OpenBusinessWindow()
    {
        _uiBusinessWindow = UIMainController.Instance.GetWindow<UIBusinessWindow>("Business");
        _uiBusinessWindow.OpenWindow();
    }
}
