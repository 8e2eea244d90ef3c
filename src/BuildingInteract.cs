/*
 * Handles clicks and long presses on a building in the world. A click plays the click animation,
 * forwards to the building object and starts the attached modifier's interaction. On a
 * customizable building, a press shows a press arrow after the start duration and opens
 * customization after the end duration. If the pointer first moves past the drag distance, the
 * press counts as dragging until it breaks.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Assets.Scripts.Cutscene;

public class BuildingInteract : InteractableObject3D
{
    public BuildingGameObject targetBuilding;
    public BuildingAnimation buildingAnimation;
    public Transform arrowIconAttachPoint;
    public BuildingInteractModifier modifier;

    BuildingAnimation _buildingAnimation;
    bool dragging;

    /// <summary>
    /// An assigned animation wins; otherwise a DefaultBuildingTweenAnimation on the same object is
    /// used, and it may be absent.
    /// </summary>
    void Start()
    {
        if (!buildingAnimation)
        {
            _buildingAnimation = GetComponent<DefaultBuildingTweenAnimation>();
        }
        else
        {
            _buildingAnimation = buildingAnimation;
        }
    }

    public override void OnClick(PointerEventData eventData)
    {
        base.OnClick(eventData);
        if (_buildingAnimation != null)
        {
            _buildingAnimation.AnimateClick();
        }

        if (targetBuilding != null)
        {
            targetBuilding.OnBuildingClick(eventData);
        }
        if (modifier != null)
        {
            modifier.StartInteract();
        }
    }

    public override void OnPress(PointerEventData eventData, float pressDuration)
    {
        base.OnPress(eventData, pressDuration);
        // Presses are ignored while an action sequence runs.
        if (ActionManager.Instance.IsRunning) return;
        if (targetBuilding == null)
            return;
        // Once dragging is set, later press updates are ignored until OnBreakPress clears it. The
        // drag check comes first, so a moving pointer never opens customization.
        if (targetBuilding.Parent != null && targetBuilding.Parent.IsCustomizable() && !dragging)
        {
            if (eventData.delta.magnitude > Constants.BUILDING_DRAGGING_DISTANCE)
            {
                var gameUI = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");

                gameUI.iconsContainer.HidePressArrow(this);

                dragging = true;
            }
            else if (pressDuration > Constants.BUILDING_END_PRESS_DURATION)
            {
                var gameUI = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
                gameUI.iconsContainer.HidePressArrow(this);

                targetBuilding.Parent.StartBuildingCustomize();
            }
            else if (pressDuration > Constants.BUILDING_START_PRESS_DURATION)
            {
                var gameUI = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
                gameUI.iconsContainer.ShowPressArrow(this);
            }
        }
    }

    public override void OnBreakPress(PointerEventData eventData)
    {
        // Reset before anything else, so the next press starts without the drag flag.
        dragging = false;

        base.OnBreakPress(eventData);
        if (targetBuilding == null)
            return;
        if (targetBuilding.Parent != null && targetBuilding.Parent.IsCustomizable())
        {
            var gameUI = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
            gameUI.iconsContainer.HidePressArrow(this);
        }
    }
}
