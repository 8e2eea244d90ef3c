/*
 * Resets one editor slot: it zeroes any cap's move count, removes the hidden object and destroys
 * every child object of the cell. It then clears the editor slot and the field data at the cell's
 * coordinates.
 */
using UnityEngine;
using Match3Engine.Creator;

namespace Match3Engine.Creator
{
    public class ClearSlotAction : BaseCreatorAction
    {
        public ClearSlotAction()
        {
        }

        public override void DoAction(CreatorSlot slot)
        {
            CreatorFieldAssistant.main.Ischanged = true;

            var cellSlot = slot.Slot;

            var cap = cellSlot.GetComponentInChildren<Cap>();
            if (cap)
            {
                cap.MovesCount = 0;
            }

            slot.RemoveHiddenObject();
            foreach (Transform child in slot.Slot.transform)
                Object.Destroy(child.gameObject);

            slot.ClearSlot();
            FieldAssistant.main.field.ClearField(cellSlot.x, cellSlot.y);
        }
    }
}
