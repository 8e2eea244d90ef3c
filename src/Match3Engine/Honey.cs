/*
 * Honey is an immovable overlay on one slot that freezes the slot and its chip until it has been
 * hit enough times. Initialize saves the slot's gravity and lock flags and the chip's swap, match
 * and replace locks, then locks them all, marks field.honey and shows a top sprite for LockPower.
 * Every explosion in the cell or match next to it goes through NearCrushFunction. While LockPower
 * is above zero, a hit removes one lock level; at zero, the next hit restores the saved flags,
 * clears field.honey, hands the object to the level logic as a collected item and destroys it.
 * Update rebuilds the tile borders, throttled, whenever the session's change counter moves.
 */
using DG.Tweening;
using System.Collections.Generic;
using Match3Engine.Core;
using Match3Engine.Extension;
using Match3Engine.Tools;
using UnityEngine;

namespace Match3Engine
{
    public class Honey : Immovable
    {
        public SpriteRenderer Sr;
        public Slot slot;
        public Sprite[] sprites;
        public Sprite[] lockSprites;
        public int LockPower;

        protected int eventCountBorn;

        SpriteRenderer topSr;
        BorderedTile _tile;
        /// <summary>
        /// Last seen value of SessionAssistant.main.changes; a different value means the board
        /// changed and the borders need rebuilding.
        /// </summary>
        int _prevChangesId;
        bool _prevSlotGravity;
        bool _prevSlotLocked;
        bool _prevChipLockSwap;
        bool _prevChipLockMatch;
        bool _prevChipLockReplace;
        Constants.ChipType _lockType;
        /// <summary>
        /// _updateBorders keeps a rebuild pending until Time.time passes _nextUpdateTime, so
        /// several changes within 0.1 s lead to one DetectBorders call.
        /// </summary>
        bool _updateBorders;
        float _nextUpdateTime;

        void Awake()
        {
            FieldAssistant.main.CacheItem(this);
            _tile = GetComponent<BorderedTile>();
            if (!Sr)
            {
                Sr = GetComponentInChildren<SpriteRenderer>();
            }
        }

        void OnEnable()
        {
            AudioAssistant.ShotIfReady("JogurtSprawl");
        }

        void OnDestroy()
        {
            FieldAssistant.main.RemoveCachedItem(this);
        }

        public override Chip GetChip()
        {
            return slot.GetChip();
        }

        public override void Initialize()
        {
            eventCountBorn = SessionAssistant.EventCount;

            // Marks this cell in the field's honey grid; NearCrushFunction sets it back to 0 when
            // the honey is removed.
            FieldAssistant.main.field.honey[slot.x, slot.y] = 1;

            // лучше возвращат значения блокировок т к возможно они были установлены и до вокзникновения желешок-дубов
            _prevSlotGravity = slot.gravity;
            _prevSlotLocked = slot.locked;
            slot.gravity = false;
            slot.locked = true;
            // The chip's locks are saved and set only if a chip is in the slot now; a chip that
            // arrives later keeps its own flags.
            if (slot.GetChip())
            {
                _prevChipLockSwap = slot.GetChip().lockSwap;
                _prevChipLockMatch = slot.GetChip().lockMatch;
                _prevChipLockReplace = slot.GetChip().lockReplace;

                slot.GetChip().lockSwap = true;
                slot.GetChip().lockMatch = true;
                slot.GetChip().lockReplace = true;
            }

            if (sprites.Length > 0)
            {
                Sr.sprite = sprites[Random.Range(0, sprites.Length)];
            }
            // Any LockPower other than 1, including 0, maps to TwoLevelLock, which later selects
            // the "Lock2" prefab when the lock is collected.
            if (LockPower == 1)
            {
                _lockType = Constants.ChipType.OneLevelLock;
            }
            else
            {
                _lockType = Constants.ChipType.TwoLevelLock;
            }
            SetLockPower(LockPower);

            DetectBorders();
        }

        void Update()
        {
            if (_prevChangesId != SessionAssistant.main.changes)
            {
                _prevChangesId = SessionAssistant.main.changes;
                _updateBorders = true;
            }
            if (_updateBorders && Time.time > _nextUpdateTime)
            {
                _updateBorders = false;
                // Example: a change seen at t=1.00 schedules DetectBorders for about 1.05 and
                // moves the gate to 1.10. A change at 1.03 then waits until the first frame after
                // 1.10.
                _nextUpdateTime = Time.time + 0.1f;
                InvokeHelper.Invoke(DetectBorders, 0.05f);

            }
        }

        public void SetLockPower(int power)
        {
            // Negative powers clamp to 0. Power n shows lockSprites[n-1], so lockSprites needs at
            // least LockPower entries. The top renderer is created once, four sorting orders above
            // Sr, so it draws over the honey.
            LockPower = Mathf.Max(0, power);
            if (LockPower > 0)
            {
                if (topSr == null)
                {
                    topSr = Utils.CreateChildSprite(transform, "TopSr", Sr.sortingOrder + 4);
                }
                topSr.sprite = lockSprites[LockPower - 1];
            }
            else if (topSr)
            {
                Object.Destroy(topSr);
            }
        }

        /// <summary>
        /// An explosion on this cell and a match next to it have the same effect, removing one
        /// level; both return true.
        /// </summary>
        public bool ProcessExplodeIn()
        {
            NearCrushFunction();
            return true;
        }

        public bool ProcessMatchNear(int nearId)
        {
            NearCrushFunction();
            return true;
        }

        void NearCrushFunction()
        {

            // The honey itself is removed only once no lock level is left.
            if (LockPower <= 0)
            {
                AudioAssistant.Shot("SiliconeCrush");
                GameObject obj = ContentAssistant.main.GetItem("SiliconeCrush");
                obj.transform.position = transform.position;
                ParticleEffect pEffect = obj.GetComponent<ParticleEffect>();
                if (pEffect != null)
                {
                    pEffect.KillObject();
                }


                // Restores the values saved in Initialize, so the slot can fall and the chip can
                // be swapped, matched and replaced again.
                slot.gravity = _prevSlotGravity;
                slot.locked = _prevSlotLocked;
                if (slot.GetChip())
                {
                    slot.GetChip().lockSwap = _prevChipLockSwap;
                    slot.GetChip().lockMatch = _prevChipLockMatch;
                    slot.GetChip().lockReplace = _prevChipLockReplace;
                }
                FieldAssistant.main.field.honey[slot.x, slot.y] = 0;


                LevelLogic logic = SessionAssistant.logic;
                CollectItemData item = new CollectItemData();
                item.id = 16;
                item.item = transform;
                item.bornPos = transform.position;
                item.prefabName = "FlyHoney";

                // The collected item carries this transform, its position and the "FlyHoney"
                // prefab name to the level logic before the object is destroyed.
                logic.Collect(item);
                Object.Destroy(gameObject);
            }
            else
            {
                // Example: LockPower 2 drops to 1 and shows lockSprites[0]. A hit at 1 drops it to
                // 0, removes the top sprite and collects the lock item below, leaving the honey
                // for the next hit.
                SetLockPower(LockPower - 1);

                GameObject obj = ContentAssistant.main.GetItem("SeptaCrushDark");
                ParticleEffect pEffect = obj.GetComponent<ParticleEffect>();
                if (pEffect != null)
                {
                    pEffect.KillObject();
                }
                obj.transform.position = transform.position;

                if (LockPower == 0)
                {
                    if (slot.GetChip())
                    {
                        slot.GetChip().lockDestroy = false;
                    }

                    LevelLogic logic = SessionAssistant.logic;
                    CollectItemData item = new CollectItemData();
                    item.id = (int)_lockType;
                    item.item = transform;
                    item.bornPos = transform.position;
                    item.prefabName = GetLockLevelPrefab(_lockType);
                    item.upScale = 1.0f;

                    // If Collect returns false, the "LinksCrush" effect plays at this position
                    // instead.
                    if (!logic.Collect(item))
                    {
                        PlayCrushAnimation();
                    }
                }
            }
        }

        /// <summary>
        /// Only the two lock types chosen in Initialize are accepted; any other value throws.
        /// </summary>
        string GetLockLevelPrefab(Constants.ChipType lockType)
        {
            switch (lockType)
            {
                case Constants.ChipType.OneLevelLock:
                    return "Lock";

                case Constants.ChipType.TwoLevelLock:
                    return "Lock2";

                default:
                    throw new System.ArgumentOutOfRangeException("Lock type must be OneLevelLock or TwoLevelLock");


            }
        }

        void DetectBorders()
        {
            if (!slot) return;

            // For each neighbour direction in Utils.DirMap, the tile's Env entry becomes true when
            // there is no slot there or that slot has no honey, which marks the side as a border
            // edge. UpdateState then redraws the tile.
            foreach (KeyValuePair<int, int[]> keyValue in Utils.DirMap)
            {
                var idx = keyValue.Key;
                var xy = keyValue.Value;
                var nearSlot = FieldAssistant.main.GetSlot(slot.x + xy[0], slot.y + xy[1]);
                _tile.Env[idx] = nearSlot == null || nearSlot.GetHoney() == null;
            }

            _tile.UpdateState();
        }

        void PlayCrushAnimation()
        {
            GameObject obj = ContentAssistant.main.GetItem("LinksCrush");
            ParticleEffect pEffect = obj.GetComponent<ParticleEffect>();
            if (pEffect != null)
            {
                pEffect.KillObject();
            }
            obj.transform.position = transform.position;
        }
    }
}
