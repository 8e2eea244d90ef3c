/*
 * Turns raw pointer events into game input. A press hit-tests for a 2D collider carrying an
 * IInputHandler and records that handler. A drag past a small threshold becomes a single swipe in
 * the dominant direction, and a release over the same handler with no swipe becomes a click. Only
 * one press is tracked at a time, whatever pointer id is passed.
 */
using Core.InputModule.Handlers;
using UnityEngine;
using Match3Engine;

namespace Core.InputModule.InputAdapter
{
    public class DeviceInputAdapter : IDeviceInputAdapter
    {
        /// <summary>
        /// Record of the current press; swapped marks that the swipe for this press has already
        /// been sent.
        /// </summary>
        private class InputHandlerData
        {
            public bool swapped;
            public int handlerId;
            public IInputHandler handler;
            public Vector3 downPressPosition;
        }

        private IGameInput _adapteeContext;
        private InputHandlerData _pressedHandlerData;

        public DeviceInputAdapter(IGameInput adapteeContext)
        {
            _pressedHandlerData = null;
            _adapteeContext = adapteeContext;
        }

        public void OnPointerDown(int i, Vector3 position)
        {
            IInputHandler target = GetHandler(position);

            // A press that hits no handler leaves any earlier record untouched.
            if (target != null)
            {
                _pressedHandlerData = new InputHandlerData
                {
                    swapped = false,
                    handler = target,
                    downPressPosition = position
                };

                _adapteeContext.OnPointerDown(target);
            }
        }

        public void OnPointerMove(int i, Vector3 position)
        {
            if (_pressedHandlerData != null)
            {
                Vector3 offset = position - _pressedHandlerData.downPressPosition;

                _adapteeContext.OnPointerMove(_pressedHandlerData.handler, position);

                // Example: a press at (100,100) moved to (100.2,100.6) gives an offset magnitude
                // of about 0.63, which exceeds 0.5, and since |y| > |x| with positive y the swipe
                // is Top. Equal |x| and |y| fall to the horizontal branch.
                if (!_pressedHandlerData.swapped && 0.5f < offset.magnitude)
                {
                    if (Mathf.Abs(offset.x) < Mathf.Abs(offset.y))
                    {
                        if (0 < offset.y)
                        {
                            _adapteeContext.OnPointerSwap(_pressedHandlerData.handler, Match3Engine.Side.Top);
                        }
                        else
                        {
                            _adapteeContext.OnPointerSwap(_pressedHandlerData.handler, Match3Engine.Side.Bottom);
                        }
                    }
                    else
                    {
                        if (0 < offset.x)
                        {
                            _adapteeContext.OnPointerSwap(_pressedHandlerData.handler, Match3Engine.Side.Right);
                        }
                        else
                        {
                            _adapteeContext.OnPointerSwap(_pressedHandlerData.handler, Match3Engine.Side.Left);
                        }
                    }

                    // The flag can only go from false to true here, so at most one swipe is sent
                    // per press.
                    _pressedHandlerData.swapped = !_pressedHandlerData.swapped;
                }
            }
        }

        public void OnPointerUp(int i, Vector3 position)
        {
            IInputHandler target = GetHandler(position);

            if (target != null)
            {
                _adapteeContext.OnPointerUp(target);

                // A click needs a recorded press, no swipe during it, and a release over the
                // handler the press started on.
                if (_pressedHandlerData != null
                    && !_pressedHandlerData.swapped
                    && target == _pressedHandlerData.handler)
                {
                    _adapteeContext.OnPointerClick(target);
                }
            }

            // The record is cleared on every release, including one over no handler.
            _pressedHandlerData = null;
        }

        private IInputHandler GetHandler(Vector3 position)
        {
            // A zero direction makes this a point test, so only a collider under the given
            // position is hit.
            RaycastHit2D hit = Physics2D.Raycast(position, Vector2.zero);
            if (hit.transform)
            {
                return hit.transform.GetComponent<IInputHandler>();
            }

            return null;
        }
    }
}
