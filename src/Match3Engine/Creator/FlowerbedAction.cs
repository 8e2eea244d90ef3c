/*
 * Marks the field as changed and hands the configured chip type, as an int, to the slot's
 * AddOrRemoveFlowerbed.
 */
using Match3Engine.Creator;

namespace Match3Engine.Creator
{
    public class FlowerbedAction : BaseCreatorAction
    {
        public Constants.SimpleChipType chipType;

        public override void DoAction(CreatorSlot slot)
        {
            CreatorFieldAssistant.main.Ischanged = true;
            slot.AddOrRemoveFlowerbed((int)chipType);
        }
    }
}
