/*
 * Walks the player through buying and placing a first business. Opening the journal unlocks the
 * build manager, and choosing the business buys the first build item. Then the tutorial either
 * jumps straight to the agree step or aims the camera at build zone 1 and waits in Update for that
 * zone to be filled. The agree step shows the ad stages when an on-scene ad is ready and points a
 * marker and the camera at the building's income button. It also arms Update to close the tutorial
 * on the next UI click.
 */
using Business;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIFUEObjectBusiness : UIFUEObject
{
    private UIQuestJournalWindow _journalWindow;
    private UIBuildPanel buildPanel;
    private GraphicRaycaster _graphicRaycaster;
    private List<RaycastResult> _cachedList = new List<RaycastResult>();
    private bool placeClick;
    private bool lastStage;

    public UIMapAttachedElement buildZoneAttach;
    private BuildZone buildZone;
    public Vector3 cameraTarget;

    public UIMapAttachedElement adsAttach;
    public Vector3 adsCameraTarget;

    public void OnJournalButtonClick()
    {
        SwitchStage(1);
        // Makes building available and posts a business notification whose count is the number of
        // build items.
        GameController.Instance.BuildManager.available = true;
        GameController.Instance.UINotificationController.AddNotifier(UINotificationNames.Names.BusinessNode, GameController.Instance.BuildManager.items.Count, string.Empty);

        _journalWindow = UIMainController.Instance.GetWindow<UIQuestJournalWindow>("Journal");
        _journalWindow.PreventWindowEscape(true);
        UIMainController.Instance.GetWindow<UIGameWindow>("GameUI").OpenJournal();
    }

    public void OnBusinessTabClick()
    {
        SwitchStage(2);
        _journalWindow.PreventWindowEscape(true);
    }

    public void OnChoiseBusinessClick()
    {
        // Always buys the first build item, so items must not be empty here.
        BusinessStore.Instance.Buy(GameController.Instance.BuildManager.items[0]);

        // When that item's zone id is 1, placement is skipped; buildZone and buildPanel then stay
        // unset.
        if (GameController.Instance.BuildManager.items[0].buildZoneID == 1)
        {
            OnAgreeButtonClick();
            return;
        }

        SwitchStage(3);
        // First throws if no zone with id 1 sits under the BuildingZones object.
        buildZone = GameObject.Find("BuildingZones").transform.GetComponentsInChildren<BuildZone>().First(z => z.id == 1);

        var cam = CameraController.Instance;
        cam.ZoomCamera(1);
        cam.MoveCameraByTargetPosition(cameraTarget, cam.defaultLerpValue);

        buildZoneAttach.enabled = true;
        buildZoneAttach.SetTarget(null, buildZone.pos);

        UIMainController.Instance.GetWindow<UIGameWindow>("GameUI").HideBottomElements(UIAnimationMode.Default);
        buildPanel = UIMainController.Instance.GetWindow<UIBuildPanel>("BuildWindow");
    }

    private void Update()
    {
        // buildPanel is set only after buildZone has been found; placeClick makes the placement
        // stage fire once, in the first frame the zone is no longer empty.
        if (buildPanel != null && !buildZone.empty && !placeClick)
        {
            placeClick = true;
            OnChoisePlaceClick();
        }

        // lastStage becomes true only in OnAgreeButtonClick, so earlier clicks never close the
        // tutorial here.
        if (Input.GetMouseButtonDown(0) && CheckUIRaycast(Input.mousePosition) && lastStage)
        {
            enabled = false;
            _fueWindow.CloseWindow();
        }
    }

    public void OnChoisePlaceClick()
    {
        SwitchStage(4);
        _journalWindow.PreventWindowEscape(true);
        _journalWindow.HideWindowImmediately();
    }

    public void OnAgreeButtonClick()
    {
        // With an ad ready, stages 3 to 5 are switched in turn to land on stage 5; otherwise the
        // tutorial closes here while the marker and camera steps below still run.
        if (AdvertisementManager.Instance.IsReadyByType(PlayType.OnScene))
        {
            // skip firstAdStage
            SwitchStage(3);
            SwitchStage(4);
            SwitchStage(5);
        }
        else
        {
            _fueWindow.CloseWindow();
        }

        _journalWindow.PreventWindowEscape(false);

        UIMainController.Instance.GetWindow<UIGameWindow>("GameUI").ShowBottomElements();

        adsAttach.enabled = true;
        var buildingManager = GameController.Instance.BuildManager.items[0].businessBuilding;
        adsAttach.SetTarget(buildingManager.buildingObject.transform, buildingManager.incomeBtnOffset);

        var cam = CameraController.Instance;
        cam.MoveCameraByTargetPosition(adsCameraTarget, cam.defaultLerpValue);

        // The raycaster comes from the main UI controller, so any click on its UI closes the
        // tutorial once lastStage is set.
        _graphicRaycaster = UIMainController.Instance.GetComponent<GraphicRaycaster>();
        lastStage = true;
        // buildPanel is null when placement was skipped, so Confirm runs only after the build-zone
        // path.
        if (buildPanel)
            buildPanel.Confirm();
    }

    private bool CheckUIRaycast(Vector2 screenPoint)
    {
        if (_graphicRaycaster == null)
        {
            return false;
        }

        PointerEventData eventData = new PointerEventData(null);
        eventData.position = screenPoint;

        _cachedList.Clear();
        _graphicRaycaster.Raycast(eventData, _cachedList);
        return _cachedList.Any();
    }
}
