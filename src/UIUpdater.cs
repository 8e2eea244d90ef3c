/*
 * Repeating timer component. StartUpdater stores an action and an interval and enables the
 * component. Update then counts down and calls the action each time the countdown goes below zero.
 */
using UnityEngine;
using System;

public class UIUpdater : MonoBehaviour
{
    private Action _updateAction;
    private float _startDelay;
    private float _delay;
    public void StartUpdater(Action updateAction, float delay = 0f)
    {
        _updateAction = updateAction;
        _startDelay = delay;
        _delay = delay;
        enabled = true;
    }

    public void StopUpdater()
    {
        enabled = false;
        _updateAction = null;
    }

    private void Update()
    {
        // With a delay of 0 the countdown is negative after the first subtraction, so the action
        // runs every frame. Resetting to the start delay discards any overshoot.
        _delay -= Time.deltaTime;
        if (_delay < 0)
        {
            EventHelper.SafeCall(_updateAction);
            _delay = _startDelay;
        }
    }
}
