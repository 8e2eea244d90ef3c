/*
 * Keeps fireworks coming onto the field up to a limit by adding Firework to ChipSet's extra chips
 * while the firework list holds fewer than the maximum. Update arms one cycle and subscribes to
 * every slot generator. After a chip is generated with _fireworks.Count at the maximum,
 * ChipGenerationHandler removes the chip from ChipSet and unsubscribes.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Match3Engine
{
    public class FireworkMiniLogic : LevelMiniLogic
    {
        private List<MonoBehaviour> _fireworks;
        private int _bornChance;
        private int _maxOnField;
        private bool _waitForGeneration;

        public override void Initialize(Match3Level.FieldData fd)
        {
            base.Initialize(fd);

            // Sets the completion flag at once, before any firework appears.
            _complete = true;
            _bornChance = fd.cornSettings.chance;
            _maxOnField = fd.cornSettings.max;
            _fireworks = FieldAssistant.main.ForceCachedItemsList(typeof(Firework));
        }

        public override void ResetAll()
        {
            base.ResetAll();
            // With both limits at 0, the count check in Update fails and no new cycle starts.
            _bornChance = 0;
            _maxOnField = 0;
        }

        private void ChipGenerationHandler(Chip generatedChip, SlotGenerator sg)
        {
            if (_waitForGeneration && _fireworks.Count >= _maxOnField)
            {
                ChipSet.RemoveChip((int)ItemType.Firework);

                foreach (SlotGenerator generator in FieldAssistant.main.allSlotGenerators)
                {
                    generator.OnChipGenerated -= ChipGenerationHandler;
                }

                _waitForGeneration = false;
            }
        }

        private void Update()
        {
            if (_fireworks.Count < _maxOnField && !_waitForGeneration)
            {
                _waitForGeneration = true;

                if (!ChipSet.HasChip((int)ItemType.Firework))
                {
                    // ChipSet reads an extra chip's chance as a percent per spawn roll.
                    ChipSet.AddExtraChip((int)ItemType.Firework, _bornChance, 0);
                }
                
                foreach (SlotGenerator generator in FieldAssistant.main.allSlotGenerators)
                {
                    generator.OnChipGenerated += ChipGenerationHandler;
                }
            }
        }

        private void OnDestroy()
        {
            foreach (SlotGenerator generator in FieldAssistant.main.allSlotGenerators)
            {
                generator.OnChipGenerated -= ChipGenerationHandler;
            }
        }
    }
}
