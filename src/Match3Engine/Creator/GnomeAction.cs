/*
 * Marks the field as changed and adds a hidden object of the configured type, 1 by default, to the
 * slot.
 */
using Match3Engine.Creator;
using UnityEngine;

namespace Match3Engine.Creator
{
    public class GnomeAction : BaseCreatorAction
    {
        public int type = 1;

        public override void DoAction(CreatorSlot slot)
        {
            CreatorFieldAssistant.main.Ischanged = true;
            slot.AddHiddenObject(type);
        }
    }
}
