/*
 * Cycles the move counter of a cap on an existing slot. This happens only when the field's chip
 * grid entry minus one matches the configured type. The count rises by one, wraps back to 1 once
 * it leaves the sprite range, and the cap is re-initialised.
 */
using Match3Engine.Creator;

namespace Match3Engine.Creator
{
    public class AddMovesCount : BaseCreatorAction
    {
        public Constants.GsChipType chipType = Constants.GsChipType.Cap;

        public override void DoAction(CreatorSlot slot)
        {
            // при любый действиях - мы изменяем филд, даже при бездействии(считаем что так будет проще)
            if (!slot.exist)
            {
                return;
            }

            CreatorFieldAssistant.main.Ischanged = true;

            var chip = (int)chipType;
            var slotItemType = FieldAssistant.main.field.chips[slot.Slot.x, slot.Slot.y];

            //custom logic on changing chip
            if (slotItemType - 1 == (int)chipType)
            {
                var cap = slot.Slot.GetComponentInChildren<Cap>();
                if (cap)
                {
                    cap.MovesCount++;
                    // With three sprites the count goes 1, 2, 3, then 4 fails the range check and
                    // becomes 1; a count that was 0 or below also resets to 1.
                    if (cap.MovesCount - 1 < 0 || cap.MovesCount - 1 >= cap.sprites.Length)
                    {
                        cap.MovesCount = 1;
                    }

                    cap.Initialize();
                }
            }
        }
    }
}
