/*
 * Runs a one-step journal tutorial. After the journal button is pressed it opens the journal, then
 * each frame closes itself on the first click that hits UI under the journal's raycaster, or once
 * the journal or its quest list is no longer active.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


public class UIFUEObjectAnimalAreasMatch3 : UIFUEObject
{
    public string area;

    private UIQuestJournalWindow _journalWindow;
    private GraphicRaycaster _graphicRaycaster;
    private List<RaycastResult> _cachedList = new List<RaycastResult>();
    private bool lastStage;

    public void OnJournalButtonClick()
    {
        SwitchStage(1);
        _journalWindow = UIMainController.Instance.GetWindow<UIQuestJournalWindow>("Journal");
        UIMainController.Instance.GetWindow<UIGameWindow>("GameUI").OpenJournal();
        _graphicRaycaster = _journalWindow.GetComponentInParent<GraphicRaycaster>();
        lastStage = true;
    }

    private void Update()
    {
        // Because && binds tighter than ||, this reads lastStage and (a UI click, or the journal
        // hidden); before OnJournalButtonClick, nothing here closes the tutorial.
        if (lastStage && (Input.GetMouseButtonDown(0) && CheckUIRaycast(Input.mousePosition) ||
            (!_journalWindow.isActiveAndEnabled || !_journalWindow.questJournal.isActiveAndEnabled)))
        {
            // Disabling the component stops Update, so CloseWindow runs only once.
            enabled = false;
            _fueWindow.CloseWindow();
        }
    }

    public void CloseFue()
    {
        enabled = false;
        _fueWindow.CloseWindow();
    }

    private bool CheckUIRaycast(Vector2 screenPoint)
    {
        if (_graphicRaycaster == null)
        {
            return false;
        }


        // A PointerEventData built with a null event system is enough for a manual raycast at the
        // given point.
        PointerEventData eventData = new PointerEventData(null);
        eventData.position = screenPoint;

        _cachedList.Clear();
        _graphicRaycaster.Raycast(eventData, _cachedList);
        return _cachedList.Any();
    }
}
