/*
 * Toggles a lawnmower on an existing editor slot. The slot is always cleared first, and a new
 * lawnmower is placed only when the slot did not already hold one, so a second click on the same
 * slot removes it.
 */
using UnityEngine;


namespace Match3Engine.Creator
{
    public class AddLawnmowerAction : BaseCreatorAction
    {
        public override void DoAction(CreatorSlot slot)
        {
            if (slot.exist)
            {
                CreatorFieldAssistant.main.Ischanged = true;
                // Read before ClearSlotAction runs, because the block is gone afterwards. The cast
                // gives null for any block that is not a Lawnmower, and that null is what lets the
                // new lawnmower be created.
                var existLawnmover = slot.Slot.GetBlock() as Lawnmower;
                new ClearSlotAction().DoAction(slot);
                if (!existLawnmover)
                {
                    CreateLawnmower(slot);
                }
            }
        }

        private void CreateLawnmower(CreatorSlot slot)
        {
            var planeObject = ContentAssistant.main.GetItem("Lawnmower");
            planeObject.transform.position = slot.Slot.transform.position;
            planeObject.transform.parent = slot.Slot.transform;
            planeObject.name = "Lawnmower";

            Lawnmower lawnmower = planeObject.GetComponent<Lawnmower>();
            lawnmower.color = 29;
            lawnmower.targetColor = 0;
            lawnmower.activateCount = 5;
            lawnmower.speed = 6;
            lawnmower.direction = MoveDirection.Down;
            lawnmower.destroyExplosionRadius = 0;

            lawnmower.slot = slot.Slot;
            lawnmower.Initialize();
            slot.Slot.SetBlock(lawnmower);
            // slot.color and field.blocks are what UpdateFieldData reads on save: color becomes
            // the cell's fruit value, and a nonzero blocks entry marks the cell as holding a
            // block.
            slot.color = lawnmower.color;

            int slotX = slot.Slot.x;
            int slotY = slot.Slot.y;
            FieldAssistant.main.field.blocks[slotX, slotY] = lawnmower.level;
        }
    }
}
