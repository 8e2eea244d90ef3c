/*
 * Handles board input in its normal mode. Taps select a slot, and a tap on an orthogonal neighbour
 * of the selected chip swaps that chip toward it. Swipes swap chips or fire swap rockets, and
 * double taps fire rockets and bomb power-ups. One shared instance keeps the current selection in
 * _selectedSlot across calls, and the swap paths clear it through DeselectSelectedSlot. Tapping a
 * swap rocket hands control to SwapRocketHandlerVisitor via ControlAssistant, and the session
 * checks CanIWait and CanIGravity gate swaps and activations.
 */
using Match3Engine;
using Match3Engine.Extension;
using UnityEngine;

namespace Core.InputModule.Handlers
{
    public class DefaultHandlerVisitor : IHandlerVisitor
    {
        /// <summary>
        /// The slot highlighted as the first half of a tap-to-swap; null when nothing is selected.
        /// </summary>
        private Slot _selectedSlot;
        private static DefaultHandlerVisitor _instance;

        private DefaultHandlerVisitor()
        {
            _selectedSlot = null;
        }

        /// <summary>
        /// Lazily creates the single shared instance, so every caller works on the same
        /// _selectedSlot.
        /// </summary>
        public static DefaultHandlerVisitor GetInstance()
        {
            if (_instance == null)
            {
                _instance = new DefaultHandlerVisitor();
            }
            return _instance;
        }

        public void OnChipClick(Chip chip)
        {
        }

        /// <summary>
        /// Tapping a swap rocket leaves this mode; the rocket visitor takes over with the tapped
        /// rocket as its selection.
        /// </summary>
        public void OnSwapRocketClick(SwapRocket rocket)
        {
            ControlAssistant.main.SetVisitor(SwapRocketHandlerVisitor.GetInstance(rocket));
        }

        public void OnActivate()
        {
        }

        public void OnDeactivate()
        {
            DeselectSelectedSlot();
        }

        /// <summary>
        /// The swap runs only when the session allows waiting and the chip sits in a slot; the
        /// selection is cleared first, so no highlight stays on the slot being swapped from.
        /// </summary>
        public void OnChipSwap(Chip chip, Side swapSide)
        {
            if (SessionAssistant.main.CanIWait() && chip.parentSlot)
            {
                DeselectSelectedSlot();
                AnimationAssistant.main.SwapChipTo(chip, swapSide);
            }
        }

        /// <summary>
        /// Maps a side to target's neighbouring slot; Side.Null or any other value yields null.
        /// </summary>
        private Slot GetSlot(Slot target, Side swapSide)
        {
            switch (swapSide)
            {
                case Match3Engine.Side.Bottom:
                    return target.bottomSlot;
                case Match3Engine.Side.Left:
                    return target.leftSlot;
                case Match3Engine.Side.Right:
                    return target.rightSlot;
                case Match3Engine.Side.Top:
                    return target.topSlot;
                default:
                    return null;
            }
        }

        public void OnSwapRocketSwap(SwapRocket swapRocket, Side swapSide)
        {
            // A rocket swipe is ignored unless the session allows gravity, a neighbour exists on
            // swapSide, and neither slot is blocked.
            if (!SessionAssistant.main.CanIGravity())
            {
                return;
            }

            var targetSlot = GetSlot(swapRocket._parentSlot.slot, swapSide);
            if (targetSlot == null)
            {
                return;
            }
            
            // The target may not hold honey, a block, shell, stone or lock, nor a chip carrying a
            // Ground component; the rocket's own slot may not hold honey.
            if (targetSlot.GetHoney()
                || targetSlot.GetBlock()
                || targetSlot.GetShell()
                || targetSlot.GetStone()
                || targetSlot.GetLock()
                || targetSlot.GetChip() && targetSlot.GetChip().GetComponent<Ground>()
                || swapRocket._parentSlot.slot.GetHoney())
            {
                return;
            }


            if (SessionAssistant.main.CanIWait()) {
                DeselectSelectedSlot();

                if (swapRocket != null)
                {
                    // Without forceSwap, a chip on the target is swapped with the rocket, and the
                    // rocket is then activated toward swapSide when its parent slot has a
                    // neighbour on that side.
                    if (!AnimationAssistant.main.forceSwap)
                    {
                        if (targetSlot.GetChip())
                        {
                            AnimationAssistant.main.SwapChipTo(swapRocket, swapSide);
                        }

                        Chip rocket = swapRocket;

                        switch (swapSide)
                        {
                            case Side.Top:
                                if (rocket.parentSlot.slot.topSlot != null)
                                    swapRocket.Activate(swapSide, false);
                                break;
                            case Side.Bottom:
                                if (rocket.parentSlot.slot.bottomSlot != null)
                                    swapRocket.Activate(swapSide, false); 
                                break;
                            case Side.Left:
                                if (rocket.parentSlot.slot.leftSlot != null)
                                    swapRocket.Activate(swapSide, false);
                                break;
                            case Side.Right:
                                if (rocket.parentSlot.slot.rightSlot != null)
                                    swapRocket.Activate(swapSide, false);
                                break;
                            default:
                                break;
                        }

                        if (rocket.parentSlot.slot.bottomSlot != null)
                            swapRocket.Activate(swapSide, false);
                    }
                    else if (AnimationAssistant.main.forceSwap)
                    {
                        // With forceSwap the rocket only trades places with an occupied target and
                        // is not activated.
                        if (targetSlot.GetChip())
                        {
                            AnimationAssistant.main.SwapChipTo(swapRocket, swapSide);
                        }
                    }
                }

                
            }
        }

        /// <summary>
        /// Taps on swap rockets are ignored here. A second tap on the selected slot deselects it,
        /// and a tap next to a swappable selection swaps toward the tapped slot. Any other tap
        /// moves the selection to the tapped slot if that slot is swappable, or clears it
        /// otherwise.
        /// </summary>
        public void OnSlotClick(Slot slot)
        {
            if (slot.GetChip() && slot.GetChip() is SwapRocket)
                return;

            if (_selectedSlot)
            {
                if (_selectedSlot == slot)
                {
                    DeselectSelectedSlot();
                }
                else
                {
                    // A swap needs both the selected slot and its chip to allow swaps; otherwise
                    // the tap only moves or clears the selection.
                    if (_selectedSlot.SwapUnlocked()
                        && _selectedSlot.GetChip()
                        && _selectedSlot.GetChip().SwapUnlocked())
                    {
                        // Side.Null means the tapped slot is not an orthogonal neighbour of the
                        // selected chip.
                        var side = GetSwapSide(slot, _selectedSlot.GetChip());

                        if (side != Side.Null)
                        {
                            OnChipSwap(_selectedSlot.GetChip(), side);
                            DeselectSelectedSlot();
                        }
                        else
                        {
                            if (slot.SwapUnlocked()
                                && slot.GetChip()
                                && slot.GetChip().SwapUnlocked())
                            {
                                _selectedSlot.HideSelection();
                                _selectedSlot = slot;
                                _selectedSlot.ShowSelection();
                            }
                            else
                            {
                                DeselectSelectedSlot();
                            }
                        }
                    }
                    else
                    {
                        if (slot.SwapUnlocked()
                            && slot.GetChip()
                            && slot.GetChip().SwapUnlocked())
                        {
                            _selectedSlot.HideSelection();
                            _selectedSlot = slot;
                            _selectedSlot.ShowSelection();
                        }
                        else
                        {
                            DeselectSelectedSlot();
                        }
                    }
                }
            }
            else
            {
                // With nothing selected, only a slot whose chip can swap becomes selected; all
                // other taps are ignored.
                if (slot.SwapUnlocked()
                     && slot.GetChip()
                     && slot.GetChip().SwapUnlocked())
                {
                    _selectedSlot = slot;
                    _selectedSlot.ShowSelection();
                }
            }
        }

        /// <summary>
        /// A double tap fires a swap rocket in place with Side.Null, but only when the session
        /// allows waiting and gravity and the slot holds a chip and no honey.
        /// </summary>
        public void OnSlotDoubleClick(Slot slot)
        {
            if (!SessionAssistant.main.CanIWait() || !SessionAssistant.main.CanIGravity())
            {
                return;
            }

            Chip chip = slot.GetChip();

            if (chip != null && slot.GetHoney() == null)
            {
                var rocket = slot.GetChip().GetComponent<SwapRocket>();
                if (rocket)
                {
                    rocket.Activate(Match3Engine.Side.Null, false);
                }
            }
        }

        public void OnBombClick(Bomb bomb)
        {
            OnChipClick(bomb.GetChip());
        }

        /// <summary>
        /// EventCount rises on every double tap, while a move is spent and the selection cleared
        /// only when ActivatePowerup reports that the power-up fired.
        /// </summary>
        public void OnBombDoubleClick(Bomb bomb)
        {
            SessionAssistant.EventCount++;
            if (bomb.GetChip().ActivatePowerup())
            {
                SessionAssistant.MovesCount--;
                DeselectSelectedSlot();
            }
        }

        private void DeselectSelectedSlot()
        {
            if (_selectedSlot != null)
            {
                _selectedSlot.HideSelection();
                _selectedSlot = null;
            }
        }

        /// <summary>
        /// Returns the direction the selected chip must move to reach target, checking target's
        /// neighbours in the order top, bottom, right, left. Example: a chip in target.topSlot must
        /// move Bottom to take target's place.
        /// </summary>
        private Side GetSwapSide(Slot target, Chip swapedChip)
        {
            if (target.topSlot && target.topSlot.GetChip() == swapedChip)
            {
                return Match3Engine.Side.Bottom;
            }
            if (target.bottomSlot && target.bottomSlot.GetChip() == swapedChip)
            {
                return Match3Engine.Side.Top;
            }
            if (target.rightSlot && target.rightSlot.GetChip() == swapedChip)
            {
                return Match3Engine.Side.Left;
            }
            if (target.leftSlot && target.leftSlot.GetChip() == swapedChip)
            {
                return Match3Engine.Side.Right;
            }

            return Match3Engine.Side.Null;
        }

        /// <summary>
        /// With no selection, tapping a lock only plays the tap sound and the chain animation; with
        /// a selection, the tap counts as a tap on the locked slot, so it can complete a swap or
        /// change the selection.
        /// </summary>
        public void OnClick(Lock locker)
        {
            if (_selectedSlot == null)
            {
                AudioAssistant.Shot("TapTiedTiles");
                locker.AnimationController.PlayAnimation("ChainTap", false);
            }
            else
            {
                OnSlotClick(locker.slot);
            }
        }
    }
}
