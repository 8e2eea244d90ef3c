/*
 * A box chip that, when struck by explosions or nearby matches, spawns weighted-random chips and
 * flies them into random field slots. Initialize reads the spawn interval, spawn count and item
 * weights from level cell data. SpawnItem counts qualifying hits and starts SpawnItemRoutine at
 * most once per move. That routine waits for the session to settle and raises the animate and
 * matching counters. It then pairs target slots with new chips in _targetsTable, animates the
 * flights, swaps the chips into the slots and lowers the counters.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Match3Engine.Creator;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Match3Engine
{

    public class RiddleBox : Chip
    {
        /// <summary>
        /// Number of qualifying hits skipped between spawns; _matchSpawnCounter counts down from
        /// it.
        /// </summary>
        private int _matchSpawn;
        private int _matchSpawnCounter;
        private BoxChipSet _chipSet;
        /// <summary>
        /// Starts at int.MaxValue so the first move-count comparison passes.
        /// </summary>
        private int _lastSpawnMove;
        private int _spawnItemCount;

        /// <summary>
        /// Target slot to the chip created for it, filled and emptied within one SpawnItemRoutine
        /// run.
        /// </summary>
        private Dictionary<Slot, Chip> _targetsTable;

        private void Awake()
        {
            _chipSet = new BoxChipSet();
            _lastSpawnMove = int.MaxValue;
            _targetsTable = new Dictionary<Slot, Chip>();

            FieldAssistant.main.CacheItem(this);
        }

        private void OnDestroy()
        {
            _chipSet = null;
            _targetsTable = null;

            FieldAssistant.main.RemoveCachedItem(this);
        }

        public void Initialize(Match3Level.CellData memento)
        {
            // Negative values are clamped to 0, which makes every qualifying hit spawn.
            _matchSpawn = Mathf.Max(0, memento.riddleBoxSpawnMoves);
            _matchSpawnCounter = _matchSpawn;

            _spawnItemCount = memento.riddleBoxSpawnCount;

            // A null or empty item list throws ArgumentException, so every box cell must list at
            // least one weighted item; each itemId is cast to Constants.ChipType.
            if (memento.riddleBoxItems != null)
            {
                if (0 < memento.riddleBoxItems.Length)
                {
                    var items = memento.riddleBoxItems
                        .Select(i => new ChipSetItem((Constants.ChipType)i.itemId, i.weight));
                    _chipSet.Collection.AddRange(items);
                }
                else
                {
                    throw new ArgumentException("[RiddleBox.Initialize(CellData)]::: Not have spawn items!!!");
                }
            }
            else
            {
                throw new ArgumentException("[RiddleBox.Initialize(CellData)]::: Box items must be not null!!!");
            }
        }

        public override bool ProcessExplodeIn()
        {
            SpawnItem();
            return true;
        }

        /// <summary>
        /// A direct match is accepted without spawning; only explosions and nearby matches trigger
        /// SpawnItem.
        /// </summary>
        public override bool ProcessMatchIn()
        {
            return true;
        }

        public override bool ProcessMatchNear(int nearId)
        {
            SpawnItem();
            return true;
        }

        public void SpawnItem()
        {
            // Hits in the move that already spawned, or while the session is not playing, neither
            // spawn nor count down.
            if(SessionAssistant.logic.MovesCount != _lastSpawnMove &&
                SessionAssistant.main.isPlaying)
            {
                // Post-decrement compares the old value, so with _matchSpawn 2 the hits read 2, 1
                // and 0 and the third hit spawns before the counter resets to 2.
                if (_matchSpawnCounter-- <= 0)
                {
                    _lastSpawnMove = SessionAssistant.logic.MovesCount;
                    _matchSpawnCounter = _matchSpawn;
                    StartCoroutine(SpawnItemRoutine());                    
                }
            }
        }

        private IEnumerator SpawnItemRoutine()
        {
            // Blocks until CanIWait returns true.
            yield return new WaitWhile(() => !SessionAssistant.main.CanIWait());

            // Both counters stay raised until the chips are placed, and each is lowered once at
            // the end.
            SessionAssistant.main.animate++;
            SessionAssistant.main.matching++;

            // One item is drawn per run, so every chip spawned in this wave has the same type.
            ChipSetItem item = _chipSet.GetRandomItem();
            var checkedSlots = new HashSet<Slot>();
            
            // Every candidate goes into checkedSlots, so no slot is tried twice. A slot becomes a
            // target only when empty, holding a ChipSet chip, or holding a chip the logic does not
            // count as a collection item. The loop ends once _spawnItemCount targets exist or no
            // candidate remains, trying one slot per frame.
            while(_targetsTable.Count < _spawnItemCount)
            {
                Slot slot = FieldAssistant.main.GetRandomSlot(s => !_targetsTable.ContainsKey(s) && !checkedSlots.Contains(s),
                        s => SessionAssistant.CanReplaceChip(s, true, false));

                if(slot == null)
                {
                    break;
                }

                if(slot != null)
                {
                    checkedSlots.Add(slot);
                    var chip = slot.GetChip();
                    if(chip == null || ChipSet.HasChip(chip.id) || !SessionAssistant.logic.CollectionItem(chip.id))
                    {
                        // New chips are created at the box's position, so they fly out from it.
                        var newChip =  ChipCreator.GetChip(item.Chip, this.parentSlot.transform.position);
                        _targetsTable.Add(slot, newChip);
                    }                    
                }

                yield return new WaitForEndOfFrame();
            }

            {
                float maxDuration = 0f;

                {
                    // A base speed of 8 scaled by the settings coefficient, so a coefficient of
                    // 1.5 gives 12.
                    float speed = 8f * AnimationAssistant.main.AnimationSettings.Coefficient_SpeedSpawnItemRoutine;

                    foreach(var target in _targetsTable)
                    {
                        // Flying chips render on the Particles layer and are returned to Default
                        // once they are placed.
                        target.Value.ArtRootComponent.SetLayer("Particles");
                        float duration = AnimationAssistant.main.CollectElemFlyTo(
                            target.Value.transform, target.Key.transform.position, 
                            Utils.Rotate2DVec(Vector3.up * 0.5f, Random.Range(0, 360)), 0.00001f, 0.5f, 0.9f, 0.7f, true,
                            speed);
                        if(duration > maxDuration)
                        {
                            maxDuration = duration;
                        }
                    }

                    // Waits for the longest flight so that every chip has landed before any slot
                    // is changed.
                    yield return new WaitForSeconds(maxDuration);
                }
            }

            foreach(var item1 in _targetsTable)
            {
                Slot targetSlot = item1.Key;
                Chip targetChip = item1.Value; 

                if(targetSlot.GetChip())
                {
                    // Any chip already in the slot is destroyed before the new one is set.
                    targetSlot.GetChip().DestroyChip();
                }

                targetSlot.SetChip(targetChip);

                item1.Value.ArtRootComponent.SetLayer("Default");
            }

            _targetsTable.Clear();

            SessionAssistant.main.matching--;
            SessionAssistant.main.animate--;
        }

        /// <summary>
        /// Weighted pool of chip types that GetRandomItem draws from.
        /// </summary>
        private class BoxChipSet : WeightedCollection<ChipSetItem>
        {
        }

        /// <summary>
        /// Pairs a chip type with its selection weight.
        /// </summary>
        private struct ChipSetItem : IWeightObject
        {
            public ChipSetItem(Constants.ChipType chip, float weight) : this()
            {
                Chip = chip;
                Weight = weight;
            }

            public Constants.ChipType Chip { get; private set; }

            public float Weight { get; private set; }
        }
    }

}
