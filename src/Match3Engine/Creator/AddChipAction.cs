/*
 * Applies one chip brush stroke to an editor slot. It skips slots that do not exist and marks the
 * field as changed. It then clears a chip of a different colour and adds, removes or toggles the
 * configured chip type.
 */
using Match3Engine.Creator;

namespace Match3Engine.Creator
{
    public class AddChipAction : BaseCreatorAction
    {
        public CreatorActionType creatorActionType;
        public Constants.GsChipType chipType = Constants.GsChipType.Juice;

        public override void DoAction(CreatorSlot slot)
        {
            // при любый действиях - мы изменяем филд, даже при бездействии(считаем что так будет проще)
            if (!slot.exist)
            {
                return;
            }

            CreatorFieldAssistant.main.Ischanged = true;

            var chip = (int)chipType;

            // если цвет шипа другой - удаляем его
            if (slot.color != -1 && slot.color != chip)
            {
                // The -1 check skips slots with no colour set, so only a chip of another colour is
                // removed here.
                slot.RemoveChip(slot.color);
            }

            // The Toggle guard reads slot.color after any removal above: Toggle removes the chip
            // when the slot already holds this type and adds it otherwise.
            switch (creatorActionType)
            {
                case CreatorActionType.Add:
                    slot.AddChip(chip);
                    break;

                case CreatorActionType.Remove:
                    slot.RemoveChip(chip);
                    break;

                case CreatorActionType.Toggle when slot.color == chip:
                    slot.RemoveChip(chip);
                    break;

                case CreatorActionType.Toggle:
                    slot.AddChip(chip);
                    break;
            }
        }
    }
}
