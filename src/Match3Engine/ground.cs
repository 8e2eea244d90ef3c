/*
 * A collectible ground chip that cannot be swapped, matched or replaced, drawn with optional lock
 * and jewel overlays as child sprites. Each destroy request either removes one lock layer or, with
 * no locks left, collects one item per jewel and removes the tile. Update rewrites the field's
 * blocks grid whenever the session change counter moves. It also schedules a border refresh from
 * neighbor chips at most once per 0.2 s.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Match3Engine
{
    public class Ground : Collectible
    {
        /// <summary>
        /// Indexed by LockPower minus one, so it needs at least LockPower entries; jewelsSprites
        /// works the same way for Jewels.
        /// </summary>
        public Sprite[] locksSprites;
        public Sprite[] jewelsSprites;
        public Sprite[] sprites;
        public int LockPower = 0;
        public int Jewels = 0;

        private BorderedTile tile;
        private SpriteRenderer sr;
        private SpriteRenderer midSr;
        private SpriteRenderer topSr;

        public Chip chip;

        private bool _matching;
        /// <summary>
        /// Set once the tile starts its final destruction, which stops Update from rewriting the
        /// blocks grid.
        /// </summary>
        private bool _blockUpdate;
        private int _prevChangesId;
        private bool _updateBorders;
        private float _nextUpdateTime;

        public bool matching
        {
            get
            {
                return _matching;
            }
            set
            {
                if (value == _matching) return;

                _matching = value;

                chip.matching = _matching;

                if (_matching)
                    SessionAssistant.main.matching++;
                else
                    SessionAssistant.main.matching--;
            }
        }

        void Awake()
        {
            _blockUpdate = false;
            chip = GetComponent<Chip>();
            chip.friable = true;
            chip.lockSwap = true;
            chip.lockMatch = true;
            chip.lockReplace = true;

            cId = chip.id;

            FieldAssistant.main.CacheItem(this);

            sr = GetComponent<SpriteRenderer>();
            tile = GetComponent<BorderedTile>();
        }
        
        void OnDestroy()
        {
            matching = false;
            FieldAssistant.main.RemoveCachedItem(this);
        }

        void Update()
        {
            if (_prevChangesId != SessionAssistant.main.changes && !_blockUpdate)
            {
                _prevChangesId = SessionAssistant.main.changes;
                _updateBorders = true;
                UpdateLockTable();
            }
            // Throttle: at most one border refresh per 0.2 s, each run 0.1 s after it is
            // scheduled.
            if (_updateBorders && Time.time > _nextUpdateTime)
            {
                _updateBorders = false;
                _nextUpdateTime = Time.time + 0.2f;
                InvokeHelper.Invoke(() => DetectBorders(), 0.1f);
            }
        }

        public void Initialize()
        {
            if (chip.id < sprites.Length)
                sr.sprite = sprites[chip.id];

            SetLockPower(LockPower);
            DetectBorders();
        }

        public override Chip GetChip()
        {
            return chip;
        }

        public void SetLockPower(int power)
        {
            // Negative input is clamped to zero. Power 2 shows locksSprites[1] on a child drawn
            // above the jewel layer.
            LockPower = Mathf.Max(0, power);

            if (LockPower > 0)
            {
                if (topSr == null)
                    topSr = Utils.CreateChildSprite(transform, "TopSr", sr.sortingOrder + 4);

                topSr.sprite = locksSprites[LockPower - 1];
            }
            else
            {
                // Destroys only the renderer component; a later positive power creates a new child
                // sprite.
                if (topSr)
                    Destroy(topSr);
            }
        }

        public void SetJewels(int count)
        {
            Jewels = Mathf.Max(0, count);
            if (Jewels > 0)
            {
                if (midSr == null)
                    midSr = Utils.CreateChildSprite(transform, "MidSr", sr.sortingOrder + 3);

                midSr.sprite = jewelsSprites[Jewels - 1];
            }
            else
            {
                if (midSr)
                    Destroy(midSr);
            }
        }

        IEnumerator DestroyChipFunction()
        {
            // True only when no lock is left, which is the branch that ends with the tile
            // destroyed.
            _blockUpdate = LockPower <= 0;

            int x = chip.parentSlot.slot.x;
            int y = chip.parentSlot.slot.y;

            // Records the lock level before any layer is removed.
            FieldAssistant.main.field.blocks[x, y] = LockPower;

            AudioAssistant.Shot(Jewels <= 0 ? "DirtCrush" : "DirtGoldCrush");

            var o = ContentAssistant.main.GetItem("GroundCrush");
            o.transform.position = transform.position;

            var effect = o.GetComponent<ParticleEffect>();
            if (effect != null)
                effect.KillObject();

            if (LockPower <= 0)
            {
                matching = true;

                bool jewelCollect = false;

                CollectItemData colData = new CollectItemData();
                colData.id = cId;
                colData.item = transform;
                colData.bornPos = transform.position;
                colData.prefabName = "GroundCoin";
                colData.upScale = 1;

                // Makes one Collect call per jewel and pauses 0.1 s after each success; for
                // example, three accepted jewels take 0.3 s. If none is accepted, including the
                // case of zero jewels, the tile falls through to the animated destroy.
                for (int i = 0; i < Jewels; i++)
                {
                    if (SessionAssistant.logic.Collect(colData))
                    {
                        jewelCollect = true;
                        yield return new WaitForSeconds(0.1f);
                    }
                }
                if (jewelCollect)
                {
                    // The jewel path removes the tile at once, without the destroy animation.
                    matching = false;

                    chip.ParentRemove();

                    Destroy(gameObject);
                }
                else
                    yield return StartCoroutine(DestroyChipNowRoutine());
            }
            else
            {
                if (LockPower > 0)
                    SetLockPower(LockPower - 1);

                // Clearing the flag lets the chip be hit again for the next layer.
                chip.destroing = false;

                if (LockPower == 0)
                {
                    // With the last lock gone the chip becomes destroyable, and a chip with id 20
                    // is destroyed immediately.
                    chip.lockDestroy = false;
                    if (chip.id == 20)
                        yield return StartCoroutine(DestroyChipNowRoutine());
                }
            }
        }

        IEnumerator DestroyChipNowRoutine()
        {
            var anim = GetComponent<Animation>();
            chip.animations.PlayDestroyAnimation(anim);

            AudioAssistant.Shot("ChipCrush");

            SetJewels(0);

            // The crush effect is spawned only for ids within SimpleChipCrushNames and is removed
            // after one second.
            if (chip.id < Constants.SimpleChipCrushNames.Length)
            {
                var o = ContentAssistant.main.GetItem(Constants.SimpleChipCrushNames[chip.id], transform.position);
                Destroy(o, 1.0f);
            }

            yield return new WaitForSeconds(0.1f);

            // May run without matching ever having been set, which the setter's early return turns
            // into a no-op.
            matching = false;

            chip.ParentRemove();

            var wait_anim = new WaitWhile(() => anim.isPlaying);
            yield return wait_anim;

            Destroy(gameObject);
        }

        void DetectBorders()
        {
            // Skips the refresh when the chip is gone or not in a slot.
            if (!chip || !chip.parentSlot)
                return;

            var targetSlot = chip.parentSlot.slot;

            foreach (var pair in Utils.DirMap)
            {
                var dir = pair.Value;
                var s = FieldAssistant.main.GetSlot(targetSlot.x + dir[0], targetSlot.y + dir[1]);

                // An edge is false only when the neighbor slot has a chip whose id is 12 or whose
                // shell is Soil. Off-board or empty neighbors count as true.
                if (s != null && s.GetChip() != null)
                {
                    // Gnome is neighborhood
                    tile.Env[pair.Key] = s.GetChip().id != 12 && (s.GetChip().shell == null || !(s.GetChip().shell is Soil));
                }
                else
                {
                    tile.Env[pair.Key] = true;
                }
            }

            tile.UpdateState();
        }

        void UpdateLockTable()
        {
            // Clears the previous slot's entry and writes LockPower plus one at the current slot,
            // so even an unlocked tile marks its cell with 1.
            if (chip.prevSlot)
                FieldAssistant.main.field.blocks[chip.prevSlot.slot.x, chip.prevSlot.slot.y] = 0;

            if (chip.parentSlot)
                FieldAssistant.main.field.blocks[chip.parentSlot.slot.x, chip.parentSlot.slot.y] = LockPower + 1;
        }
    }
}
