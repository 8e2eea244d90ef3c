/*
 * Feeds juice chips into generation until a configured total have appeared, while keeping the
 * field below a configured maximum. When both limits have room, Update adds chip 7 to the chip set
 * at the configured chance and subscribes to every slot generator. ChipGenerationHandler counts
 * each generated chip with id 8. Once either limit is reached, it removes chip 7 and unsubscribes,
 * so Update can start another round when room frees up.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Match3Engine
{
    public class JuiceMiniLogic : LevelMiniLogic
    {
        private int _total;
        private int _bornChance;
        private int _maxOnField;
        private int _bornCount;
        private bool _waitForGeneration;
        private List<MonoBehaviour> _cachedJuices;

        public override void Initialize(Match3Level.FieldData fd)
        {
            base.Initialize(fd);
            if (fd.jam == null) return;
            _bornChance = fd.jam.chance;
            _maxOnField = fd.jam.max;
            _total = fd.jam.total;

            _cachedJuices = FieldAssistant.main.ForceCachedItemsList(typeof(Juice));
            // Juices already on the field count toward the total; with a total of 5 and 2 already
            // placed, three more can be born.
            _bornCount = _cachedJuices.Count;
        }

        public override void ResetAll()
        {
            base.ResetAll();
            _bornChance = 0;
            _maxOnField = 0;
            _total = 0;
            _bornCount = 0;
        }

        private void ChipGenerationHandler(Chip generatedChip, SlotGenerator sg)
        {
            if (_waitForGeneration && generatedChip.id == 8)
            {
                _bornCount++;

                // Stop when the field holds at least the maximum or the born count has reached the
                // total.
                if (_maxOnField <= _cachedJuices.Count || _total <= _bornCount)
                {
                    ChipSet.RemoveChip(7);

                    foreach (SlotGenerator slotGenerator in FieldAssistant.main.allSlotGenerators)
                    {
                        slotGenerator.OnChipGenerated -= ChipGenerationHandler;
                    }

                    _waitForGeneration = false;
                }
            }
        }

        private void Update()
        {
            if (!_waitForGeneration && _bornCount < _total && _cachedJuices.Count < _maxOnField)
            {
                _waitForGeneration = true;
                // Added only if absent, so a chip already in the set keeps its existing chance.
                if (!ChipSet.HasChip(7))
                {
                    ChipSet.AddExtraChip(7, _bornChance, 0);
                }
                foreach (SlotGenerator slotGenerator in FieldAssistant.main.allSlotGenerators)
                {
                    slotGenerator.OnChipGenerated += ChipGenerationHandler;
                }
            }
            // Completion depends only on births reaching the total, not on juices being cleared.
            if (!_complete && _total <= _bornCount)
            {
                _complete = true;
            }
        }

        void OnDestroy()
        {
            // Unsubscribe so that generators stop calling this handler after the object is
            // destroyed.
            foreach (SlotGenerator slotGenerator in FieldAssistant.main.allSlotGenerators)
            {
                slotGenerator.OnChipGenerated -= ChipGenerationHandler;
            }
        }
    }
}
