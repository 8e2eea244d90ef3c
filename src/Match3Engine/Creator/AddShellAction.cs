/*
 * Adds or removes a shell on an existing editor slot after marking the field as changed. Add and
 * Toggle both call AddOrRemoveShell with 1, while Remove calls RemoveShell.
 */
using Match3Engine.Creator;

namespace Match3Engine.Creator
{
    public class AddShellAction : BaseCreatorAction
    {
        public CreatorActionType creatorActionType;

        public override void DoAction(CreatorSlot slot)
        {
            // при любый действиях - мы изменяем филд, даже при бездействии(считаем что так будет проще)
            if (!slot.exist)
            {
                return;
            }

            // The flag is raised before any branch runs, including for a creatorActionType that
            // matches no case.
            CreatorFieldAssistant.main.Ischanged = true;

            switch (creatorActionType)
            {
                case CreatorActionType.Add:
                    slot.AddOrRemoveShell(1);
                    break;

                case CreatorActionType.Remove:
                    slot.RemoveShell();
                    break;

                case CreatorActionType.Toggle:
                    slot.AddOrRemoveShell(1);
                    break;
            }
        }
    }
}
