/*
 * Guides the player from the journal button to the first animal area's play button. Once the
 * journal is fully open, that area becomes the target. A coroutine then keeps the task anchor on
 * its play button every frame until the quest is started. Starting it closes the tutorial, unlocks
 * the journal and triggers that area's finish action.
 */
using Business;
using System.Collections;
using System.Linq;
using UnityEngine;

public class UIFUEObjectOpenJournal : UIFUEObject
{
    private UIQuestJournalWindow _journalWindow;

    private UIAnimalAreaObject areaElement;
    private bool enable;

    public RectTransform taskAnchor;

    public void OnJournalButtonClick()
    {
        SwitchStage(1);
        _journalWindow = UIMainController.Instance.GetWindow<UIQuestJournalWindow>("Journal");
        _journalWindow.PreventWindowEscape(true);
        UIMainController.Instance.GetWindow<UIGameWindow>("GameUI").ForceOpenJournal();
        var waitWindow = new WaitWhile(() =>
        {
            return !_journalWindow.IsWindowCompletelyOpen();
        });

        // Deferred until the journal reports that it is completely open, so the area list exists
        // when its first entry is read.
        InvokeHelper.Invoke(SwitchToFirstStage, waitWindow);

        // Started by name, so StopCoroutine("TaskAnchor") can stop it; it idles until areaElement
        // has been set.
        StartCoroutine("TaskAnchor");
    }

    private IEnumerator TaskAnchor()
    {
        while (!enable)
        {
            if (areaElement)
            {
                taskAnchor.position = areaElement.playBtn.gameObject.transform.position;
            }
            yield return null;
        }
    }

    private void SwitchToFirstStage()
    {
        // First throws if the journal holds no areas.
        areaElement = _journalWindow.areas.GetAllItems().First().Value;
        taskAnchor.position = areaElement.playBtn.gameObject.transform.position;
    }

    public void OnStartQuestButtonClick()
    {
        if (!_fueWindow.IsWindowVisible())
        {
            return;
        }
        // Setting enable ends the TaskAnchor loop on its next frame.
        enable = true;
        _fueWindow.CloseWindow();
        _journalWindow.PreventWindowEscape(false);
        areaElement.OnButtonFinishClick();
    }
}
