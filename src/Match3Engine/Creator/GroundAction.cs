/*
 * Marks the field as changed and lets the slot add or remove its ground layer.
 */
using Match3Engine.Creator;

namespace Match3Engine.Creator
{
    public class GroundAction : BaseCreatorAction
    {
        public override void DoAction(CreatorSlot slot)
        {
            CreatorFieldAssistant.main.Ischanged = true;
            slot.AddOrRemoveGround();
        }
    }
}
