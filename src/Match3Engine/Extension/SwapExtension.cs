/*
 * Swap-eligibility checks: a chip passes only when none of its swap or move flags are set, and a
 * slot only when it is unlocked, not waiting for a chip, and not locked by the session.
 */
using Match3Engine;

namespace Match3Engine.Extension
{
    public static class SwapExtension
    {
        public static bool SwapUnlocked(this Chip chip)
        {
            return !chip.swapping
                && !chip.move
                && !chip.lockSwap
                && !chip.swappingAnim;
        }

        public static bool SwapUnlocked(this Slot slot)
        {
            return !slot.locked
                && !slot.waitChip
                && !SessionAssistant.IsSlotLocked(slot, false);
        }
    }
}
