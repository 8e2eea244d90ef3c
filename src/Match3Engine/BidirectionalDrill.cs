/*
 * A board block that, once enough items of targetColor are collected, explodes chips along its
 * line in both directions. Initialize turns off gravity on its slot, derives two opposite
 * directions from viewDirection, and subscribes CreateTask to session start. CreateTask registers
 * a TargetHiddenTask with a collect-type level; task updates feed the Bottle count and task
 * completion calls Activate. Activate starts DestroyLine, which runs two DirectionDestroy sweeps
 * and waits until both have incremented _moveDoneCount before removing the task and the block.
 * OnDestroy restores gravity, clears the field's block cell and disposes the task.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Match3Engine
{
    public class BidirectionalDrill : Block
    {
        public float speed = 10.0f;
        public int targetColor;
        public int activateCount;
        public MoveDirection viewDirection;

        bool _activated = false;
        int _bottleCount = 0;

        TargetHiddenTask _activateTask;
        MoveDirection _directDirection;
        MoveDirection _reverseDirection;

        int _moveDoneCount;

        /// <summary>
        /// Negative assignments are ignored and keep the previous count.
        /// </summary>
        public int Bottle
        {
            get
            {
                return _bottleCount;
            }
            set
            {
                if (value >= 0)
                {
                    _bottleCount = value;
                    UpdateBottle();
                }
            }
        }

        private void Awake()
        {
            _activated = false;
            _moveDoneCount = 0;
            _bottleCount = 0;
            FieldAssistant.main.CacheItem(this);
        }

        void OnDestroy()
        {
            slot.gravity = true;
            FieldAssistant.main.field.blocks[slot.x, slot.y] = 0;
            FieldAssistant.main.RemoveCachedItem(this);
            // Unsubscribing here covers a block destroyed before session start had a chance to
            // call CreateTask.
            SessionAssistant.OnSessionStart -= CreateTask;
            if (_activateTask != null)
            {
                _activateTask.Dispose();
                _activateTask = null;
            }
        }

        public override void Initialize()
        {
            slot.gravity = false;
            eventCountBorn = SessionAssistant.EventCount;
            SetMoveDirection();
            SessionAssistant.OnSessionStart += CreateTask;
        }

        void CreateTask()
        {
            // Unsubscribes itself first so the task is created once per block. If the current
            // logic is not a CollectLevelLogic, no task is created and nothing drives Bottle or
            // Activate.
            SessionAssistant.OnSessionStart -= CreateTask;
            CollectLevelLogic level = SessionAssistant.logic as CollectLevelLogic;
            if (level != null)
            {
                _activateTask = new TargetHiddenTask(targetColor, activateCount);
                _activateTask.target = gameObject.GetComponent<Transform>();
                _activateTask.OnUpdate += OnTaskUpdate;
                _activateTask.OnComplete += OnTaskComplete;
                level.AddTask(_activateTask);
            }
        }

        public void Activate()
        {
            // Needs the collected count to have reached activateCount, and _activated makes
            // activation one-shot. Example: activateCount 5 and Bottle 5 activate; any later call
            // does nothing.
            if (activateCount <= _bottleCount && !_activated)
            {
                _activated = !_activated;
                Debug.Log("Activate!");
                StartCoroutine(DestroyLine());
            }
        }

        /// <summary>
        /// Empty override, so crush attempts routed through TryCrush leave this block untouched; it
        /// is removed only through DestroyLine.
        /// </summary>
        public override void TryCrush()
        {
        }

        void UpdateBottle()
        {
            Debug.LogFormat("UpdateBottle {0}", _bottleCount);
        }

        private void OnTaskComplete(CollectingTask controlTask)
        {
            Activate();
        }

        void OnTaskUpdate(CollectingTask controlTask)
        {
            Bottle = controlTask.Collected;
        }

        IEnumerator DestroyLine()
        {
            // The session animate counter is raised for the whole sweep and lowered after Destroy
            // is requested, so it stays balanced.
            SessionAssistant.main.animate++;

            Debug.Log("sdsdfsdfsdfsdf");

            StartCoroutine(DirectionDestroy(_directDirection));
            StartCoroutine(DirectionDestroy(_reverseDirection));

            // Each DirectionDestroy increments _moveDoneCount once when its sweep ends, so a count
            // of 2 means both the direct and reverse sweeps are done.
            yield return Utils.WaitFor(() => 2 <= _moveDoneCount, 0f);
            
            RemoveTask();
            Destroy(gameObject);
            
            SessionAssistant.main.animate--;

            yield return null;
        }

        IEnumerator DirectionDestroy(MoveDirection direction)
        {
            // Walks away from the block one slot at a time and stops at the board edge (null slot)
            // or the first slot holding a block or obstacle. It waits 0.1 s before each slot, so
            // four free slots take about 0.4 s.
            Slot targetSlot = GetNextSlot(slot, direction);
            while (targetSlot
                && !targetSlot.GetBlock()
                && !targetSlot.GetObstacle())
            {
                yield return new WaitForSeconds(0.1f);
                Chip targetChip = targetSlot.GetChip();
                if (targetChip)
                {
                    targetChip.ProcessExplodeIn();
                }
                targetSlot = GetNextSlot(targetSlot, direction);
            }

            _moveDoneCount++;
            
            yield return null;
        }

        void RemoveTask()
        {
            CollectLevelLogic level = SessionAssistant.logic as CollectLevelLogic;
            if (level != null)
            {
                level.RemoveTask(_activateTask);
            }
        }

        /// <summary>
        /// Any direction other than the four handled returns null, which ends a sweep immediately.
        /// </summary>
        Slot GetNextSlot(Slot currSlot, MoveDirection dir)
        {
            Slot retSlot = null;

            switch(dir)
            {
                case MoveDirection.Up:
                    retSlot = currSlot.topSlot;
                    break;
                case MoveDirection.Down:
                    retSlot = currSlot.bottomSlot;
                    break;
                case MoveDirection.Left:
                    retSlot = currSlot.leftSlot;
                    break;
                case MoveDirection.Right:
                    retSlot = currSlot.rightSlot;
                    break;
            }

            return retSlot;
        }

        /// <summary>
        /// Maps a direction to a unit vector with y pointing up; any other value gives the zero
        /// vector.
        /// </summary>
        Vector3 GetMoveDirectionVector(MoveDirection dir)
        {
            Vector3 directoryVec;

            switch(dir)
            {
                case MoveDirection.Up:
                    directoryVec = new Vector3(0, 1, 0);
                    break;
                case MoveDirection.Down:
                    directoryVec = new Vector3(0, -1, 0);
                    break;
                case MoveDirection.Left:
                    directoryVec = new Vector3(-1, 0, 0);
                    break;
                case MoveDirection.Right:
                    directoryVec = new Vector3(1, 0, 0);
                    break;
                default:
                    directoryVec = new Vector3(0, 0, 0);
                    break;
            }

            return directoryVec;
        }

        void SetMoveDirection()
        {
            // Pairs the facing with its opposite, e.g. Right gives Right and Left. Any other
            // viewDirection throws, so Initialize fails for it.
            switch (viewDirection)
            {
                case MoveDirection.Up:
                    _directDirection = MoveDirection.Up;
                    _reverseDirection = MoveDirection.Down;
                    break;
                case MoveDirection.Right:
                    _directDirection = MoveDirection.Right;
                    _reverseDirection = MoveDirection.Left;
                    break;
                case MoveDirection.Down:
                    _directDirection = MoveDirection.Down;
                    _reverseDirection = MoveDirection.Up;
                    break;
                case MoveDirection.Left:
                    _directDirection = MoveDirection.Left;
                    _reverseDirection = MoveDirection.Right;
                    break;
                default:
                    throw new InvalidOperationException();
            }
        }

        public override void OnClick()
        {
            if (anim)
            {
                anim.Play("Click");
            }
        }
    }
}
