/*
 * Asks the slot to remove its hidden object; nothing else is touched.
 */
using Match3Engine.Creator;

namespace Match3Engine.Creator
{
    public class RemoveGnomeAction : BaseCreatorAction
    {
        public override void DoAction(CreatorSlot slot)
        {
            slot.RemoveHiddenObject();
        }
    }
}
