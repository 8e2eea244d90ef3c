/*
 * Spreads honey across the field: after each spent move that leaves the honey count unchanged, one
 * randomly chosen neighbouring slot gets new honey. Initialize caches the honey list. When the
 * level data has a positive yogurt count, it also registers collect task 16, sized to the starting
 * honey. MainRoutine then polls every frame, and each spread raises that task's need by one. Waits
 * on SessionAssistant.main.CanIWait hold each step of a spread until the session allows it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

namespace Match3Engine
{
    public class HoneyMiniLogic : LevelMiniLogic
    {
        private int _prevMovesCount;
        private int _prevHoneyCount;
        private List<MonoBehaviour> _cachedHoneyList;
        private List<Slot> _avalableHoneyMoveSlots = new List<Slot>();
        private bool _plague;
        private CollectLevelLogic _collectLogic;

        public override void Initialize(Match3Level.FieldData fd)
        {
            base.Initialize(fd);
            
            // Set complete at once; nothing in this class clears it again.
            _complete = true;
            _prevMovesCount = SessionAssistant.MovesCount;

            if (FieldAssistant.main.HasCachedItems(typeof(Honey)))
            {
                _cachedHoneyList = FieldAssistant.main.GetCachedItems(typeof(Honey));
                _prevHoneyCount = _cachedHoneyList.Count;

                // Plague mode needs yogurt data with a positive count. Only then is honey tracked
                // as task 16 on a CollectLevelLogic.
                _plague = fd.yogurt != null && fd.yogurt.count > 0;

                if (_plague)
                {
                    _collectLogic = SessionAssistant.logic as CollectLevelLogic;

                    if (_collectLogic != null)
                    {
                        _collectLogic.AddTask(new PanelCollectingTask(16, _cachedHoneyList.Count));
                    }
                }

                // Started only when honey exists; MainRoutine also exits at once if the list was
                // never cached.
                StartCoroutine(MainRoutine());
            }
        }
        

        public override void ResetAll()
        {
            base.ResetAll();
            _prevMovesCount = 0;
            _prevHoneyCount = 0;
        }

        protected override IEnumerator MainRoutine()
        {
            if (_cachedHoneyList == null) yield break;

            while (true)
            {
                if (SessionAssistant.logic.IsComplete)
                {
                    yield return 0;
                    continue;
                }

                // With no moves left this yields one frame but does not skip the checks below it.
                if (SessionAssistant.MovesCount <= 0)
                {
                    yield return 0;
                }

                // A rise in moves, such as moves being added, only resyncs the counter and never
                // spreads honey.
                if (SessionAssistant.MovesCount > _prevMovesCount)
                {
                    _prevMovesCount = SessionAssistant.MovesCount;
                }

                // A drop, for example from 20 to 19, means a move was spent. The routine snapshots
                // the honey count, then waits half a second and until CanIWait allows, so the
                // move's effects play out first.
                if (SessionAssistant.MovesCount < _prevMovesCount)
                {
                    _prevMovesCount = SessionAssistant.MovesCount;
                    _prevHoneyCount = _cachedHoneyList.Count;

                    var wait = new WaitWhile(() => !SessionAssistant.main.CanIWait());

                    yield return new WaitForSeconds(0.5f);
                    yield return wait;

                    // If the honey count is the same after the wait, honey spreads.
                    if (_cachedHoneyList.Count == _prevHoneyCount)
                    {
                        _avalableHoneyMoveSlots.Clear();

                        yield return wait;

                        foreach (Honey honey in _cachedHoneyList)
                        {
                            // Locked honey does not spread.
                            if (honey.LockPower > 0) continue;

                            foreach (Side side in Utils.straightSides)
                            {
                                // A target slot must exist and hold a chip. It must have no honey,
                                // transporter or block, and its chip must not be ground, have a
                                // soil or blocking shell, or be of type Lizard. The slot must also
                                // not be waiting for a chip.
                                if (honey.slot[side] != null && honey.slot[side].GetHoney() == null &&
                                    honey.slot[side].GetChip() != null &&
                                    honey.slot[side].GetTransporter() == null)
                                {
                                    if (honey.slot[side].GetBlock() != null)
                                        continue;
                                    if (honey.slot[side] != null && honey.slot[side].GetChip() &&
                                        honey.slot[side].GetChip().GetComponent<Ground>())
                                        continue;
                                    if (honey.slot[side] != null && honey.slot[side].GetChip() &&
                                        honey.slot[side].GetChip().shell && honey.slot[side].GetChip().shell is Soil)
                                        continue;

                                    if (honey.slot[side].GetChip().shell && honey.slot[side].GetChip().shell.blocker)
                                        continue;
                                    if (honey.slot[side].waitChip)
                                        continue;

                                    if (honey.slot[side].GetChip().chipType == "Lizard")
                                        continue;
                                    // A slot next to two spreading honeys is added once per
                                    // neighbour, which raises its chance of being picked.
                                    _avalableHoneyMoveSlots.Add(honey.slot[side]);
                                }
                            }
                        }

                        if (_avalableHoneyMoveSlots.Count > 0)
                        {
                            // Random.Range with int arguments excludes the upper bound, so every
                            // index in the list can be chosen.
                            var destSlot = _avalableHoneyMoveSlots[Random.Range(0, _avalableHoneyMoveSlots.Count)];

                            yield return new WaitForSeconds(0.3f);
                            yield return wait;

                            FieldAssistant.main.GetNewHoney(destSlot.x, destSlot.y, destSlot.transform.position);

                            // Each new honey raises task 16's need by one, so the goal grows with
                            // the honey that has to be cleared.
                            if (_plague)
                            {
                                _collectLogic = SessionAssistant.logic as CollectLevelLogic;

                                if (_collectLogic != null)
                                {
                                    var task = _collectLogic.GetTask(16);
                                    if (task != null) task.Need += 1;
                                }
                            }
                        }
                    }
                }
                yield return 0;
            }
        }
    }
}
