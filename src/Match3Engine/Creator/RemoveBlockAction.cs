/*
 * Removes a block from a field cell by zeroing the field's blocks entry and destroying the Block
 * object under the slot at once. It does nothing for cells that are not slots or have no block.
 */
using Match3Engine.Creator;
using UnityEngine;

namespace Match3Engine.Creator
{
    public class RemoveBlockAction : BaseCreatorAction
    {
        public RemoveBlockAction()
        {
        }

        public override void DoAction(CreatorSlot slot)
        {
            CreatorFieldAssistant.main.Ischanged = true;
            var field = FieldAssistant.main.field;
            var x = slot.Slot.x;
            var y = slot.Slot.y;

            if (!field.slots[x, y])
            {
                return;
            }

            if (field.blocks[x, y] == 0)
            {
                return;
            }

            field.blocks[x, y] = 0;
            var block = slot.GetComponentInChildren<Block>();
            if (block)
            {
                Object.DestroyImmediate(block.gameObject);
            }
        }
    }
}
