/*
 * MultiBlock is a Block covering width by height cells from its anchor slot, with x increasing and
 * y decreasing. Initialize saves each covered cell's slot gravity and chip lock flags into
 * _defData, locks them, and writes level into field.blocks. Matches in or near the block return
 * false and do nothing; only TryCrush lowers level, at most once per session event. At zero the
 * saved flags are restored, the cells are detached, SlotGravity.Reshading runs and the object is
 * destroyed. Otherwise field.blocks and the sprite follow the new level.
 */
using DG.Tweening;
using Match3Engine.Core;
using Match3Engine.Extension;
using UnityEngine;

namespace Match3Engine
{
    public class MultiBlock : Block
    {
        public int width;
        public int height;


        public override void Initialize()
        {
            eventCountBorn = SessionAssistant.EventCount;

            sr = GetComponent<SpriteRenderer>();
            // Level n shows sprites[n-1], so the starting level must be between 1 and
            // sprites.Length.
            sr.sprite = sprites[level - 1];

            // One entry per covered cell, sized here so that SetBlockArea can fill it.
            _defData = new ChipDefData[GetArea()];
            SetBlockArea();
        }

        public override bool ProcessMatchIn()
        {
            return false;
        }

        public override bool ProcessMatchNear(int nearId)
        {
            return false;
        }

        public override void TryCrush()
        {
            // The EventCount check means one session event crushes the block only once, even if
            // several of its cells are hit.
            if (0 < level && eventCountBorn != SessionAssistant.EventCount)
            {
                eventCountBorn = SessionAssistant.EventCount;
                Crush();
            }
        }

        void Crush()
        {
            GameObject obj = ContentAssistant.main.GetItem("SeptaCrushDark", transform.position);
            ParticleEffect pEffect = obj.GetComponent<ParticleEffect>();
            if (pEffect != null)
            {
                pEffect.KillObject();
            }
            AudioAssistant.ShotWithLevel("BlockCrush", level);

            // Example: level 3 drops to 2, SetLevelArea writes 2 over the area and sprites[1] is
            // shown.
            level--;

            if (level == 0)
            {
                ResetBlockArea();
                SlotGravity.Reshading();
                Destroy(gameObject);
            }
            else
            {
                SetLevelArea(level);
                sr.sprite = sprites[level - 1];
            }

        }

        public int GetArea()
        {
            return width * height;
        }

        public void SetLevelArea(int levelValue)
        {

            for (int i = 0; i < width; i++)
            {
                for (int j = 0; j < height; j++)
                {
                    Slot cell = FieldAssistant.main.GetSlot(slot.x + i, slot.y - j);
                    if (cell != null)
                    {
                        FieldAssistant.main.field.blocks[slot.x + i, slot.y - j] = levelValue;
                    }
                }
            }

        }

        void SetBlockArea()
        {

            for (int i = 0; i < width; i++)
            {
                for (int j = 0; j < height; j++)
                {
                    Slot cell = FieldAssistant.main.GetSlot(slot.x + i, slot.y - j);
                    // Cells with no slot are skipped in all three area loops, and their _defData
                    // entries keep default values.
                    if (cell != null)
                    {
                        // Column-major index: in a 2x3 block, the cell at i=1, j=2 is 1*3+2 = 5,
                        // the last entry.
                        int index = i * height + j;
                        _defData[index] = new ChipDefData { gravitySlotLock = cell.gravity };
                        cell.gravity = false;
                        cell.SetBlock(this);

                        Chip chip = cell.GetChip();
                        if (chip)
                        {
                            _defData[index].gravityChipLock = chip.lockGravity;
                            _defData[index].matchChipLock = chip.lockMatch;
                            _defData[index].replaceChipLock = chip.lockReplace;
                            _defData[index].swapChipLock = chip.lockSwap;

                            chip.lockGravity = true;
                            chip.lockMatch = true;
                            chip.lockReplace = true;
                            chip.lockSwap = true;
                        }

                        FieldAssistant.main.field.blocks[slot.x + i, slot.y - j] = level;
                    }
                }
            }

        }

        void ResetBlockArea()
        {

            for (int i = 0; i < width; i++)
            {
                for (int j = 0; j < height; j++)
                {
                    Slot cell = FieldAssistant.main.GetSlot(slot.x + i, slot.y - j);
                    if (cell != null)
                    {
                        ChipDefData data = _defData[i * height + j];
                        cell.gravity = data.gravitySlotLock;
                        cell.SetBlock(null);

                        Chip chip = cell.GetChip();
                        if (chip)
                        {
                            chip.lockGravity = data.gravityChipLock;
                            chip.lockMatch = data.matchChipLock;
                            chip.lockReplace = data.replaceChipLock;
                            chip.lockSwap = data.swapChipLock;
                        }

                        // This runs only after level reaches 0, so it clears the area in
                        // field.blocks.
                        FieldAssistant.main.field.blocks[slot.x + i, slot.y - j] = level;
                    }
                }
            }

        }

        /// <summary>
        /// Saved state for each cell, indexed i * height + j; SetBlockArea fills it and
        /// ResetBlockArea reads it back.
        /// </summary>
        ChipDefData[] _defData;
        struct ChipDefData
        {
            public bool swapChipLock;
            public bool matchChipLock;
            public bool gravityChipLock;
            public bool replaceChipLock;
            public bool gravitySlotLock;
        }
    }
}
