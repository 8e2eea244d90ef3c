/*
 * Marks the field as changed and lets the slot add or remove its ground diamond.
 */
using Match3Engine.Creator;

namespace Match3Engine.Creator
{
    public class GroundDiamondAction : BaseCreatorAction
    {
        public override void DoAction(CreatorSlot slot)
        {
            CreatorFieldAssistant.main.Ischanged = true;
            slot.AddOrRemoveGroundDiamond();
        }
    }
}
