/*
 * Generic interactable that turns clicks and long presses into UnityEvents and ignores them while
 * the action manager is running a sequence. A long press shows the press arrow after the start
 * duration and invokes onPress after the end duration; breaking the press hides the arrow.
 * BuildingArea swaps its click action through OnClickRemoveAllListeners and SetOnClickAction.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

using Assets.Scripts.Cutscene;

public class BuildingInteractHandler : InteractableObject3D
{
    [SerializeField] UnityEvent onClick = new UnityEvent();
    [SerializeField] UnityEvent onPress = new UnityEvent();

    public override void OnClick(PointerEventData eventData)
    {
        base.OnClick(eventData);
        if (onClick != null && !ActionManager.Instance.IsRunning)
        {
            onClick.Invoke();
        }
    }

    public override void OnPress(PointerEventData eventData, float pressDuration)
    {
        base.OnPress(eventData, pressDuration);
        // Presses are also skipped when the handlePressEvent flag is off.
        if (ActionManager.Instance.IsRunning || onPress == null || !handlePressEvent) return;

        if (pressDuration > Constants.BUILDING_END_PRESS_DURATION)
        {
            var gameUI = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
            gameUI.iconsContainer.HidePressArrow();
            onPress.Invoke();
        }
        else if (pressDuration > Constants.BUILDING_START_PRESS_DURATION)
        {
            var gameUI = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
            gameUI.iconsContainer.ShowPressArrow();
        }
    }

    public override void OnBreakPress(PointerEventData eventData)
    {
        base.OnBreakPress(eventData);

        var gameUI = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
        gameUI.iconsContainer.HidePressArrow();
    }

    /// <summary>
    /// AddListener accumulates listeners, so clear them first to replace the action rather than add
    /// to it.
    /// </summary>
    public void SetOnClickAction(UnityAction action)
    {
        onClick.AddListener(action);
    }

    public void SetOnPressAction(UnityAction action)
    {
        onPress.AddListener(action);
    }

    public void OnClickRemoveAllListeners()
    {
        onClick.RemoveAllListeners();
    }
    public void OnPressRemoveAllListeners(UnityAction action)
    {
        onPress.RemoveAllListeners();
    }
}
