/*
 * Turns Unity pointer events into click and long-press callbacks for derived interactables. A
 * click reaches OnClick only when it is not a drag and arrives within maxClickDuration seconds of
 * the last pointer down. When handlePressEvent is set, pointer down starts a coroutine that calls
 * OnPress with the elapsed time every frame. This runs until pointer up stops it or
 * maxPressDuration runs out, and either way OnBreakPress follows once. Pointer downs and press
 * ticks are ignored while more than one touch is active.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

public abstract class BaseInteractableGameobject : MonoBehaviour, IPointerEventsHandler
{
    public virtual void OnClick(PointerEventData eventData) { }

    public bool handlePressEvent = false;
    public virtual void OnPress(PointerEventData eventData, float pressDuration) { }

    public virtual void OnBreakPress(PointerEventData eventData) { }

    public float maxClickDuration = 0.5f;
    private float _lastPointerDownTime;
    private float _pressStartTime;
    public float maxPressDuration = 2.0f;
    private PointerEventData _pressPointerData;
    private IEnumerator _pressCoroutine;

    public void OnPointerClick(PointerEventData eventData)
    {
        if (!eventData.dragging)
        {
            var deltaTime = Time.time - _lastPointerDownTime;
            // Example: a pointer down at 10.0 s and a click at 10.3 s gives 0.3 < 0.5, so OnClick
            // runs; a click at 10.6 s does not.
            if (deltaTime < maxClickDuration)
            {
                OnClick(eventData);
            }
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {

    }

    public void OnDrag(PointerEventData eventData)
    {

    }

    public void OnEndDrag(PointerEventData eventData)
    {

    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (IsMultiTouch())
        {
            return;
        }

        _lastPointerDownTime = Time.time;
        if (handlePressEvent)
        {
            StartPress(eventData);
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (handlePressEvent)
        {
            BreakPress();
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {

    }

    public void OnPointerExit(PointerEventData eventData)
    {

    }

    public void OnPointerPress(PointerEventData eventData)
    {
        if (IsMultiTouch())
        {
            return;
        }

        var pressDuration = Time.time - _pressStartTime;
        OnPress(eventData, pressDuration);
    }

    private void StartPress(PointerEventData eventData)
    {
        _pressPointerData = eventData;
        _pressStartTime = Time.time;
        _pressCoroutine = OnPress();
        StartCoroutine(_pressCoroutine);
    }

    private void BreakPress()
    {
        if (_pressCoroutine != null)
        {
            StopCoroutine(_pressCoroutine);
            // The handle is cleared before OnBreakPress, so a second pointer up does not report
            // the break twice.
            _pressCoroutine = null;
            OnBreakPress(_pressPointerData);
        }
    }


    private IEnumerator OnPress()
    {
        // With the default 2 s limit, a press started at 5.0 s ticks once per frame until
        // Time.time reaches 7.0 s.
        while (Time.time < _pressStartTime + maxPressDuration)
        {
            yield return null;
            OnPointerPress(_pressPointerData);
        }

        // After one last tick the coroutine clears its own handle, so a later pointer up will not
        // call OnBreakPress again.
        OnPointerPress(_pressPointerData);
        _pressCoroutine = null;
        OnBreakPress(_pressPointerData);
    }

    public abstract void EnableInteract();

    public abstract void DisableInteract();

    private bool IsMultiTouch()
    {
        return Input.touchCount > 1;
    }
}
