/*
 * Handles input while a swap rocket is selected. A tap on that same rocket fires it in place, and
 * any tap, double tap, chip swipe or rocket swipe made while the session allows it returns control
 * to DefaultHandlerVisitor. The selected rocket lives in one shared instance, and OnActivate needs
 * it to be set and sitting in a slot before the highlight can be shown.
 */
using Match3Engine;
using UnityEngine;

namespace Core.InputModule.Handlers
{
    public class SwapRocketHandlerVisitor : IHandlerVisitor
    {
        public SwapRocket _selectedRocket;
        private static SwapRocketHandlerVisitor _instance;

        private SwapRocketHandlerVisitor(SwapRocket selectedRocket)
        {
            _selectedRocket = selectedRocket;
        }

        /// <summary>
        /// Reuses the one instance and replaces the stored rocket on every call, so only the most
        /// recently tapped rocket is selected.
        /// </summary>
        public static SwapRocketHandlerVisitor GetInstance(SwapRocket selectedRocket)
        {
            if (_instance == null)
            {
                _instance = new SwapRocketHandlerVisitor(selectedRocket);
            }
            else
            {
                _instance._selectedRocket = selectedRocket;
            }
            return _instance;
        }

        public void OnSlotClick(Slot slot)
        {
            // While the session is busy, the tap is dropped and this mode stays active.
            if (!SessionAssistant.main.CanIWait() || !SessionAssistant.main.CanIGravity())
            {
                return;
            }

            SwapRocket chip = slot.GetChip() as SwapRocket;

            // The tapped chip counts as the selected rocket when both sit at the same world
            // position; the rocket is then fired with Side.Null and its highlight removed.
            if (chip != null && _selectedRocket != null && _selectedRocket.transform.position == chip.transform.position) {
                _selectedRocket.Activate(Match3Engine.Side.Null, false);

                if (_selectedRocket != null && _selectedRocket.parentSlot != null && _selectedRocket.parentSlot.slot != null)
                {
                    _selectedRocket.parentSlot.slot.HideSelection();
                }
            }

            ControlAssistant.main.SetVisitor(DefaultHandlerVisitor.GetInstance());
        }

        /// <summary>
        /// Leaves the mode and clears the stored rocket, hiding its highlight if the rocket is
        /// still in a slot.
        /// </summary>
        public void OnSlotDoubleClick(Slot slot)
        {
            ControlAssistant.main.SetVisitor(DefaultHandlerVisitor.GetInstance());
            OnDeactivate();
        }

        public void OnChipClick(Chip chip)
        {
        }

        public void OnSwapRocketClick(SwapRocket rocket)
        {
        }

        public void OnActivate()
        {
            _selectedRocket.parentSlot.slot.ShowSelection();
        }

        public void OnDeactivate()
        {
            if (_selectedRocket != null && _selectedRocket.parentSlot != null && _selectedRocket.parentSlot.slot != null)
            {
                _selectedRocket.parentSlot.slot.HideSelection();
            }

            _selectedRocket = null;
        }

        /// <summary>
        /// A chip swipe swaps only when the chip is in a slot and then returns to the default mode;
        /// otherwise this mode stays active.
        /// </summary>
        public void OnChipSwap(Chip chip, Side swapSide)
        {
            if (chip.parentSlot)
            {
                AnimationAssistant.main.SwapChipTo(chip, swapSide);
                ControlAssistant.main.SetVisitor(DefaultHandlerVisitor.GetInstance());
            }
        }

        public void OnSwapRocketSwap(SwapRocket swapRocket, Side swapSide)
        {
            ControlAssistant.main.SetVisitor(DefaultHandlerVisitor.GetInstance());
        }

        /// <summary>
        /// Picks a side from grid coordinates: the same row gives Left or Right by x, the same
        /// column gives Bottom or Top by y, and anything else gives Null. Example: a rocket at
        /// (3,2) and a target at (1,2) give Left, while equal coordinates give Right.
        /// </summary>
        private Side GetSwapSide(Slot targetSlot, SwapRocket rocket)
        {
            if (targetSlot.y == rocket.parentSlot.slot.y)
            {
                if (targetSlot.x < rocket.parentSlot.slot.x)
                {
                    return Side.Left;
                }

                return Side.Right;
            }
            if (targetSlot.x == rocket.parentSlot.slot.x)
            {
                if (targetSlot.y < rocket.parentSlot.slot.y)
                {
                    return Side.Bottom;
                }

                return Side.Top;
            }

            return Side.Null;
        }

        public void OnBombClick(Bomb chip)
        {
        }

        public void OnBombDoubleClick(Bomb bomb)
        {
        }

        public void OnClick(Lock locker)
        {
        }
    }
}
