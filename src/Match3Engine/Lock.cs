/*
 * Lock chains the chip in one slot for power hits. Initialize saves the slot's gravity and the
 * chip's swap, destroy, gravity and replace locks, sets them all to locked, and shows the
 * animation pivot for the current power. Matches and explosions in the cell, and nearby matches
 * when the chip is friable, go through DoDestroy, which lets each session event start at most one
 * DestroyRoutine. Each routine lowers power and mirrors it into field.lockchip. At zero it
 * restores the saved flags, detaches from the slot, collects a lock item and destroys the object.
 */
using DG.Tweening;
using System.Collections;
using Match3Engine.Core;
using Match3Engine.Extension;
using UnityEngine;
using System;

namespace Match3Engine
{
    public class Lock : Immovable
    {
        public Slot slot;
        public int power;
        public Sprite[] sprites;
        public GameObject[] animationPivots;

        [SerializeField] Animation _animationController;
        protected bool _defSlotGravity = false;
        protected bool _defChipLockSwap = false;
        protected bool _defChipLockDestroy = false;
        protected bool _defChipLockGravity = false;
        protected bool _defChipLockReplace = false;

        SpriteRenderer _sr;
        int _eventCountBorn;
        Constants.ChipType _lockType;
        const float _crushEffectDelay = 0.2f;
        bool isDistroy;

        /// <summary>
        /// There is one pivot per power level: power n activates animationPivots[n-1].
        /// </summary>
        public int MaxPower { get { return animationPivots.Length; } }

        public Animation AnimationController { get { return _animationController; } }

        void Awake()
        {
            _sr = GetComponent<SpriteRenderer> ();
            // Storing the event count at birth means DoDestroy ignores a hit in the same event
            // that created the lock.
            _eventCountBorn = SessionAssistant.EventCount;
            FieldAssistant.main.CacheItem (this);
        }

        void OnDestroy()
        {
            FieldAssistant.main.RemoveCachedItem (this);
        }

        public override Chip GetChip ()
        {
            return slot.GetChip ();
        }

        public override void Initialize ()
        {
            // With power 0 nothing is locked; GetLockType below accepts only 1 or 2.
            if (0 < power)
            {
                SetActiveAnimationPack (power - 1);
                _defSlotGravity = slot.gravity;
                slot.gravity = false;
                // When power is positive a chip must be in the slot, because its flags are read
                // with no null check.
                Chip chip = GetChip ();
                _defChipLockSwap = chip.lockSwap;
                _defChipLockDestroy = chip.lockDestroy;
                _defChipLockGravity = chip.lockGravity;
                _defChipLockReplace = chip.lockReplace;
                chip.lockSwap = true;
                chip.lockDestroy = true;
                chip.lockGravity = true;
                chip.lockReplace = true;
                SlotGravity.Reshading ();
            }
            _lockType = GetLockType (power);
        }

        public void SetLockPower(int power)
        {
            // Clamps to 0, and for a positive value shows only the matching pivot. At 0 the pivots
            // stay as they are, since DestroyRoutine destroys the object next.
            power = Mathf.Max(0, power);
            if (0 < power)
            {
                SetActiveAnimationPack(power - 1);
            }
            
        }

        public bool ProcessMatchIn ()
        {
            return DoDestroy();
        }

        public bool ProcessExplodeIn()
        {
            return DoDestroy();
        }

        public bool ProcessMatchNear (int nearId)
        {
            // A nearby match damages the lock only when the chained chip is friable. All three
            // handlers return true whatever happens.
            if (GetChip () && GetChip ().friable)
            {
                return DoDestroy();
            }
            return true;
        }

        public void OnClick()
        {
            if(power > 0)
            {
                var anim = animationPivots[power - 1].GetComponent<Animation>();
                if(anim != null)
                {
                    if (anim.isPlaying == false)
                        anim.Play();
                   
                }
            }
        }

        bool DoDestroy()
        {
            if (!isDistroy)
            {
                // Only the first hit for each SessionAssistant.EventCount value counts. Example:
                // power 2 hit from inside and from the side in the same event drops only to 1.
                if (_eventCountBorn != SessionAssistant.EventCount)
                {
                    _eventCountBorn = SessionAssistant.EventCount;
                    StartCoroutine(DestroyRoutine());
                }
            }
            return true;
        }

        IEnumerator DestroyRoutine()
        {
            power--;
            SetLockPower(power);
            // field.lockchip always holds the hits left for this cell, 0 once the lock is gone.
            FieldAssistant.main.field.lockchip[slot.x, slot.y] = power;

            AudioAssistant.Shot("RopeCrush");

            if (power <= 0)
            {
                // Restores the values saved in Initialize, detaches the lock from the slot and
                // also clears the chip's collapseToPowerup.
                slot.gravity = _defSlotGravity;
                slot.SetLock(null);
                Chip chip = GetChip ();
                if (chip)
                {
                    chip.lockSwap = _defChipLockSwap;
                    chip.lockDestroy = _defChipLockDestroy;
                    chip.lockGravity = _defChipLockGravity;
                    chip.lockReplace = _defChipLockReplace;
                    chip.collapseToPowerup = false;
                }
                else
                {
                    Debug.Log("[Lock.TryDestroyFunction]::: "+" Chip is null or missing reference!");
                }


                LevelLogic logic = SessionAssistant.logic;
                CollectItemData item = new CollectItemData();
                item.id = (int)_lockType;
                item.item = this.transform;
                item.bornPos = this.transform.position;
                item.prefabName = GetLockLevelPrefab(_lockType);
                item.upScale = 1.0f;
                // If Collect returns false, the "LinksCrush" effect plays here instead.
                if (!logic.Collect(item))
                {
                    PlayCrushAnimation();
                }
                // isDistroy stops any further DoDestroy call from starting a routine before the
                // destroyed object is removed.
                isDistroy = true;
                Destroy(gameObject);
            }
            else
            {
                PlayCrushAnimation();

            }

            // The wait only delays the end of the coroutine; nothing follows it.
            yield return new WaitForSeconds(_crushEffectDelay);
        }

        Constants.ChipType GetLockType (int level)
        {
            Constants.ChipType result;
            // Maps power 1 and 2 to the two lock chip types; any other value throws
            // ArgumentOutOfRangeException.
            if (level == 1)
            {                
                result = Constants.ChipType.OneLevelLock;
            }
            else if (level == 2)
            {
                result = Constants.ChipType.TwoLevelLock;
            }
            else
            {
                throw new ArgumentOutOfRangeException("Lock type index must be 1 or 2");
            }
            return result;
        }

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

        /// <summary>
        /// Activates only the pivot at index number and deactivates the others; an out-of-range
        /// number leaves them all inactive.
        /// </summary>
        void SetActiveAnimationPack(int number)
        {
            for(int i = 0; i < animationPivots.Length; ++i)
                animationPivots[i].SetActive((i == number));
        }

        void PlayCrushAnimation()
        {
            GameObject obj = ContentAssistant.main.GetItem ("LinksCrush");
            ParticleEffect pEffect = obj.GetComponent<ParticleEffect> ();
            if (pEffect != null)
            {
                pEffect.KillObject ();
            }
            obj.transform.position = transform.position;
        }
    }
}
