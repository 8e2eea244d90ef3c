/*
 * Drives the swap booster. While enabled, it listens to slot press and release events and
 * highlights a pressed swappable chip with a UI mask that shows which neighbours can be swapped.
 * SwapRoutine waits until the session allows it, turns on AnimationAssistant's forced swap, and
 * polls until both the session event count and the move count have changed. It then clears forced
 * swap, increments MovesCount, resets the selection, marks the booster used and deselected, runs
 * first-move processing if needed, and refreshes the HUD. Disabling unsubscribes, clears forced
 * swap and stops all coroutines, which cancels an unfinished swap.
 */
using System;
using System.Collections;
using UnityEngine;
using DG.Tweening;


namespace Match3Engine
{

    public class BoosterSwap : MonoBehaviour
    {
        /// <summary>
        /// Indices into the four-element sides array filled by GetMaskId.
        /// </summary>
        private const int LEFT_SIDE = 0;
        private const int RIGHT_SIDE = 1;
        private const int TOP_SIDE = 2;
        private const int BOTTOM_SIDE = 3;

        public Action<Slot> OnSelectSlot;
        public bool SelectMode;
        public bool LockIfSelected;

        private Slot _selectedSlot;
        private UIImageMaskController _currentMask;
        private Coroutine _currSwapRoutine = null;
        /// <summary>
        /// In SelectMode this flips on each release of the selected slot, so the first release
        /// keeps the selection and the next one may clear it.
        /// </summary>
        private bool _selector = false;
        private float _scale = 1.0f;

        public bool needMask = true;

        /// <summary>
        /// OnSelectSlot fires only on an actual change, including the change to null, so listeners
        /// see both selection and deselection.
        /// </summary>
        public Slot SelectedSlot
        {
            get
            {
                return _selectedSlot;
            }
            private set
            {
                if (_selectedSlot != value)
                {
                    _selectedSlot = value;
                    if (OnSelectSlot != null)
                    {
                        OnSelectSlot(_selectedSlot);
                    }
                }
            }
        }

        /// <summary>
        /// Removes the mask, clears the selection and stops the stored swap routine, leaving
        /// _currSwapRoutine null so the next OnEnable starts a fresh one.
        /// </summary>
        private void SoftReset()
        {
            if (_currentMask)
            {
                Destroy(_currentMask.gameObject);
            }
            SelectedSlot = null;
            if (_currSwapRoutine != null)
            {
                StopCoroutine(_currSwapRoutine);
                _currSwapRoutine = null;
            }
            _selector = false;
        }

        void OnEnable()
        {
            ControlAssistant.OnPressStartSlot += OnPressStartSlotHandler;
            ControlAssistant.OnPressEndSlot += OnPressEndSlotHandler;
            // The swap routine restarts on each enable, and the field scale is read here so masks
            // are sized to the scale at enable time.
            _currSwapRoutine = StartCoroutine(SwapRoutine());
            _scale = FieldCamera.GetFieldScale();
        }

        private void OnDisable()
        {
            ControlAssistant.OnPressStartSlot -= OnPressStartSlotHandler;
            ControlAssistant.OnPressEndSlot -= OnPressEndSlotHandler;
            AnimationAssistant.main.forceSwap = false;
            SoftReset();
            StopAllCoroutines();
        }

        // Pressed slot with mouse
        private void OnPressStartSlotHandler(Slot slot)
        {
            if (!enabled)
            {
                return;
            }

            // Further presses are ignored until the current selection is cleared by a matching
            // release or a reset.
            if (SelectedSlot != null)
            {
                return;
            }

            // Шаг 1. Определить правильно ли выбран стартовый для
            if (!CheckSlotForSwap(slot))
            {
                return;
            }

            // Шаг 2.1 Уничтожить текущую маску
            if (_currentMask)
            {
                Destroy(_currentMask.gameObject);
            }
            bool[] sides;
            // Шаг 2.2 Определить идентификатор новой маски
            int maskId = GetMaskId(slot, out sides);
            // A maskId of 0 means no neighbour is swappable, so nothing is selected or shown.
            if (maskId == 0)
            {
                return;
            }

            // Шаг 3. Установить выбранный слот
            SelectedSlot = slot;
            if (needMask)
            {
                // Шаг 4. Создать новую маску
                GameObject maskPrefab = UnityEngine.Resources.Load<GameObject>("UI/Match3/SwapMask/SwapMask" + maskId);
                // The mask sits at the slot's screen position. It fades from 0.5 to full opacity
                // and shrinks from 1.2 to 1 times the field scale over 0.4 s.
                Vector3 selectedWorldPos = MonoSingleton<FieldCamera>.Instance.Camera.WorldToScreenPoint(slot.transform.position);
                _currentMask = CreateMask(maskPrefab, selectedWorldPos, 0.5f, 1.0f, 1.2f * _scale, _scale, 0.4f);

                // Шаг 5. Установить параметры маски
                SetupMask(_currentMask, maskId, sides);
            }
        }

        // Released slot with mouse
        private void OnPressEndSlotHandler(Slot slot)
        {
            if (!enabled)
            {
                return;
            }

            // Releases on any slot other than the selected one are ignored.
            if (SelectedSlot == null || SelectedSlot != slot)
            {
                return;
            }

            if (SelectMode)
            {
                // On the first release _selector is false, so it flips to true and the selection
                // stays. On a later release, LockIfSelected keeps the selection for good; without
                // it the flag flips back and falls through to clear.
                if (LockIfSelected && _selector)
                {
                    return;
                }

                _selector = !_selector;

                if (_selector)
                {
                    return;
                }
            }

            SelectedSlot = null;
            if (_currentMask)
            {
                Destroy(_currentMask.gameObject);
            }
        }


        /// <summary>
        /// Проверить слот на возможность свапа
        /// </summary>
        /// <param name="slot">Проверяемый слот</param>
        /// <returns>true - можно свапнуть, false - нельзя</returns>
        private bool CheckSlotForSwap(Slot slot)
        {
            // A slot qualifies when it exists, is not locked in the field, holds a chip, and that
            // chip allows swaps; a null neighbour at the board edge counts as not swappable.
            return (slot != null) && (!FieldAssistant.main.IsSlotLocked(slot, false)) &&
                (slot.GetChip()) && (!slot.GetChip().lockSwap);
        }

        /// <summary>
        /// Counts swappable neighbours to get mask ids 1 to 4. Two neighbours at a corner (one
        /// horizontal, one vertical) become id 5, while two opposite neighbours stay id 2. Example:
        /// left and top give 5, left and right give 2.
        /// </summary>
        private int GetMaskId(Slot slot, out bool[] sides)
        {
            int maskId = 0;
            sides = new bool[4];

            bool validLeft = sides[LEFT_SIDE] = CheckSlotForSwap(slot.leftSlot);
            bool validRight = sides[RIGHT_SIDE] = CheckSlotForSwap(slot.rightSlot);
            bool validTop = sides[TOP_SIDE] = CheckSlotForSwap(slot.topSlot);
            bool validBottom = sides[BOTTOM_SIDE] = CheckSlotForSwap(slot.bottomSlot);

            if (validLeft) { maskId++; }
            if (validRight) { maskId++; }
            if (validTop) { maskId++; }
            if (validBottom) { maskId++; }

            if (maskId == 2)
            {
                if (validLeft && validTop ||
                    validTop && validRight ||
                    validBottom && validRight ||
                    validBottom && validLeft)
                {
                    maskId = 5;
                }
            }
            return maskId;
        }

        /// <summary>
        /// Orients the prefab loaded for each id with flip and mirror flags. For id 1 the default
        /// covers the top-only case. For id 2 the flip marks a left-right pair, with top-bottom as
        /// default. For id 3 the flags depend on the missing side, and a missing right is the
        /// default. For id 5 left-top is the default, and id 4 needs no change.
        /// </summary>
        private void SetupMask(UIImageMaskController mask, int maskId, bool[] sides)
        {
            if (maskId == 1)
            {
                if (sides[LEFT_SIDE])
                {
                    mask.flipXY = true;
                    mask.mirrorY = true;
                }
                else if (sides[RIGHT_SIDE])
                {
                    mask.flipXY = true;
                }
                else if (sides[BOTTOM_SIDE])
                {
                    mask.mirrorY = true;
                }
            }

            if (maskId == 2 &&
                sides[LEFT_SIDE])
            {
                mask.flipXY = true;
            }

            if (maskId == 3)
            {
                if (!sides[LEFT_SIDE])
                {
                    mask.mirrorX = true;
                }
                else if (!sides[TOP_SIDE])
                {
                    mask.flipXY = true;
                }
                else if (!sides[BOTTOM_SIDE])
                {
                    mask.flipXY = true;
                    mask.mirrorX = true;
                }
            }

            if (maskId == 5)
            {
                if (sides[RIGHT_SIDE] && sides[TOP_SIDE])
                {
                    mask.mirrorX = true;
                }
                else if (sides[RIGHT_SIDE] && sides[BOTTOM_SIDE])
                {
                    mask.mirrorX = true;
                    mask.mirrorY = true;
                }
                else if (sides[LEFT_SIDE] && sides[BOTTOM_SIDE])
                {
                    mask.mirrorY = true;
                }
            }

            mask.ApplyParams();
        }

        /// <summary>
        /// Создать маску
        /// </summary>
        /// <param name="prefab">Префаб маски</param>
        /// <param name="pos">Позиция маски</param>
        private UIImageMaskController CreateMask(GameObject prefab, Vector2 pos,
            float fromOpacity, float toOpacity,
            float fromScale, float toScale,
            float duration = 1.0f)
        {
            UIImageMaskController mask = Instantiate(prefab).GetComponent<UIImageMaskController>();
            mask.position = pos;
            mask.scale = Vector2.one * fromScale;
            mask.opacity = fromOpacity;

            // A tween starts only when start and end differ, and each tween step reapplies the
            // mask parameters so the change is shown.
            if (fromOpacity != toOpacity)
            {
                DOTween.To(getter: () => mask.opacity, setter: x =>
                {
                    mask.opacity = x;
                    mask.ApplyParams();
                }, endValue: toOpacity, duration: duration);
            }

            if (fromScale != toScale)
            {
                DOTween.To(getter: () => mask.scale.x, setter: x =>
                {
                    // Writes x into both components to keep the scale uniform.
                    mask.scale.x = mask.scale.y = x;
                    mask.ApplyParams();
                }, endValue: toScale, duration: duration);
            }

            return mask;
        }

        private IEnumerator SwapRoutine()
        {
            // Waits on CanIWait through Utils.WaitFor first, and the counters are captured after
            // this wait so only later changes count.
            yield return StartCoroutine(Utils.WaitFor(SessionAssistant.main.CanIWait, 0.1f));
            int currentEventCount = SessionAssistant.EventCount;
            int currentMovesCount = SessionAssistant.MovesCount;
            AnimationAssistant.main.forceSwap = true;
            AnimationAssistant.main.forceSwapTransporter = 2;
            // Loops while either counter is unchanged, so it exits only after both the event count
            // and the move count have moved on.
            while (currentEventCount == SessionAssistant.EventCount ||
               currentMovesCount == SessionAssistant.MovesCount)
            {
                yield return null;
            }
            AnimationAssistant.main.forceSwap = false;

            SessionAssistant.MovesCount += 1;

            SoftReset();
            MonoSingleton<GameController>.Instance.UseBooster(BoosterType.Swap);
            MonoSingleton<GameController>.Instance.DeselectBooster(BoosterType.Swap);
            if (!SessionAssistant.logic.IsFirstMoveMaked)
            {
                SessionAssistant.logic.ProcessFirstMove();
            }
            HUDController.RefreshBoosterButtons();
        }
    }
}
