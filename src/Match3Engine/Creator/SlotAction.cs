/*
 * Switches whether an editor slot exists after marking the field as changed. Toggle passes the
 * inverse of slot.exist to SetExist, Add passes true and Remove passes false.
 */
using Match3Engine.Creator;

namespace Match3Engine.Creator
{
    public class SlotAction : BaseCreatorAction
    {
        public CreatorActionType creatorActionType;

        public override void DoAction(CreatorSlot slot)
        {
            CreatorFieldAssistant.main.Ischanged = true;
            switch (creatorActionType)
            {
                case CreatorActionType.Toggle:
                    slot.SetExist(!slot.exist);
                    break;

                case CreatorActionType.Add:
                    slot.SetExist(true);
                    break;

                case CreatorActionType.Remove:
                    slot.SetExist(false);
                    break;
            }
        }
    }
}
