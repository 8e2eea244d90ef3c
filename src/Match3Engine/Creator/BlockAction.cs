/*
 * Places a Block or Stone on a slot, or raises the level of the block already there, keeping
 * field.blocks equal to the block's level. Once the level passes the block's sprite count, the
 * block is destroyed and the cell goes back to 0, so repeated clicks cycle through every level.
 */
using UnityEngine;

namespace Match3Engine.Creator
{
    public class BlockAction : BaseCreatorAction
    {
        public bool isStone;
        public int level = 1;

        public override void DoAction(CreatorSlot slot)
        {
            CreatorFieldAssistant.main.Ischanged = true;
            var field = FieldAssistant.main.field;
            int x = slot.Slot.x;
            int y = slot.Slot.y;
            int blockValue = field.blocks[x, y];
            string blockName = !isStone ? "Block" : "Stone";

            // A value of 0 means the cell is empty: a new object is created at level 1 and
            // parented to the slot.
            if (blockValue == 0)
            {
                blockValue++;
                field.blocks[x, y] = blockValue;

                var planeObject = ContentAssistant.main.GetItem(blockName);
                planeObject.transform.position = slot.Slot.transform.position;
                planeObject.name = blockName + "_" + x + "x" + y;
                planeObject.transform.parent = slot.Slot.transform;

                Block block = planeObject.GetComponent<Block>();
                block.level = blockValue;
                block.slot = slot.Slot;

                block.Initialize();


                slot.Slot.SetBlock(block);
            }
            else
            {
                blockValue++;
                field.blocks[x, y] = blockValue;

                var block = slot.GetComponentInChildren<Block>();
                block.level = blockValue;

                var count = block.sprites.Length;
                // Example: with 3 sprites, clicks set levels 1, 2 and 3; the fourth click gives 4
                // > 3, which destroys the block and resets the cell to 0, so the next click starts
                // again at 1.
                if (blockValue > count)
                {
                    Destroy(block.gameObject);
                    field.blocks[x, y] = 0;
                    return;
                }
                else
                {
                    block.Initialize();
                }
            }
        }

    }
}
