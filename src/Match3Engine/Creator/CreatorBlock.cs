/*
 * Editor wrapper for a block placed on a slot. It fetches and caches the Block component on first
 * access, and when destroyed it sets the block value at its slot in the field grid to 0.
 */
using UnityEngine;

namespace Match3Engine.Creator
{
    public class CreatorBlock : CreatorItem
    {
        private Block m_Block;
        public Block Block
        {
            get
            {
                if (m_Block == null)
                {
                    m_Block = GetComponent<Block>();
                }
                return m_Block;
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            FieldAssistant.main.field.blocks[Slot.Slot.x, Slot.Slot.y] = 0;
        }
    }
}
