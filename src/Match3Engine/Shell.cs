/*
 * Covers a chip with a layered shell whose power counts the hits it has left. Each hit lowers
 * power by one, changes the sprite and plays a crush effect and sound. SetChip attaches the shell
 * and calls Initialize, which saves the chip's swap, destroy and replace locks and then forces all
 * three on. When power reaches zero, TryDestroyFunction restores those locks, detaches the shell
 * from the chip and destroys its object. The shell takes at most one hit per session event: it
 * compares SessionAssistant.EventCount with the count it recorded at its last hit, or at creation
 * if it has not been hit yet.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Match3Engine
{
    public class Shell : MonoBehaviour
    {
        public string CrushEffectName;
        public string CrushSoundName;
        /// <summary>
        /// One sprite per power level: power n shows sprites[n - 1], so MaxPower equals the array
        /// length.
        /// </summary>
        public Sprite[] sprites;
        public int power;
        public bool blocker;

        protected SpriteRenderer _sr;
        protected Chip _chip;
        /// <summary>
        /// Session event count at the last hit, or at creation; a hit within the same event is
        /// ignored.
        /// </summary>
        protected int _eventCountBorn;

        /// <summary>
        /// Chip lock flags saved by Initialize and put back when power reaches zero.
        /// </summary>
        protected bool _defChipLockSwap;
        protected bool _defChipLockDestroy;
        protected bool _defChipLockReplace;


        void Awake()
        {
            FieldAssistant.main.CacheItem(this);
            _sr = GetComponent<SpriteRenderer>();
            _eventCountBorn = SessionAssistant.EventCount;
        }

        void OnDestroy()
        {
            FieldAssistant.main.RemoveCachedItem(this);
        }

        public int MaxPower {
            get { return sprites.Length; }
        }

        /// <summary>
        /// Does nothing without a chip; it saves the locks before forcing them, so the chip's own
        /// lock state comes back intact when the shell breaks.
        /// </summary>
        public virtual void Initialize()
        {
            if (!_chip) { return; }
            _defChipLockDestroy = _chip.lockDestroy;
            _defChipLockSwap = _chip.lockSwap;
            _defChipLockReplace = _chip.lockReplace;
            _chip.lockDestroy = true;
            _chip.lockSwap = true;
            _chip.lockReplace = true;
        }


        public virtual void SetChip(Chip chip)
        {
            _chip = chip;
            // Prefers the chip's dedicated shellRoot; passing false keeps the shell's local offset
            // rather than its world position.
            if (chip.shellRoot != null)
            {
                transform.SetParent(chip.shellRoot, false);
            }
            else
            {
                transform.SetParent(chip.transform, false);
            }
            Initialize();
        }

        public virtual Chip GetChip()
        {
            return _chip;
        }

        public virtual void SetPower(int power)
        {
            // Negative values clamp to 0, and at 0 no sprite is assigned.
            this.power = Mathf.Max(0, power);
            if (this.power > 0)
            {
                _sr.sprite = sprites[this.power - 1];
            }
        }

        /// <summary>
        /// Matches and explosions inside the cell always hit the shell and report true;
        /// TryDestroyFunction never yields a value, so StartCoroutine runs the whole hit at once.
        /// </summary>
        public virtual bool ProcessMatchIn()
        {
            StartCoroutine(TryDestroyFunction());
            return true;
        }

        public virtual bool ProcessExplodeIn()
        {
            StartCoroutine(TryDestroyFunction());
            return true;
        }

        /// <summary>
        /// A neighbouring match hits only when the covered chip is friable; otherwise nothing
        /// changes and false is returned.
        /// </summary>
        public virtual bool ProcessMatchNear(int nearId)
        {
            if (GetChip() && GetChip().friable)
            {
                StartCoroutine(TryDestroyFunction());
                return true;
            }
            else
            {
                return false;
            }
        }

        protected virtual IEnumerator TryDestroyFunction()
        {
            // Allows one hit per event: if EventCount 7 was recorded at creation, hits are blocked
            // until the count moves to 8.
            if (_eventCountBorn == SessionAssistant.EventCount) { yield break; }
            if (power <= 0) { yield break; }
            _eventCountBorn = SessionAssistant.EventCount;
            SetPower(power - 1);
            // The effect is chosen after the decrement: power 3 to 2 plays IceCrush1, and power 2
            // to 1 plays IceCrush.
            GameObject item = ContentAssistant.main.GetItem(power <= 1 ? "IceCrush" : "IceCrush1");
            if (item != null)
            {
                item.transform.position = transform.position;
                item.GetComponent<ParticleEffect>().OnPushWaitForSeconds(1f);
            }

            AudioAssistant.Shot("IceCrush");
            // At zero the saved locks return, the chip forgets this shell only if it still points
            // to it, and the object is destroyed.
            if (power == 0)
            {
                _chip.lockDestroy = _defChipLockDestroy;
                _chip.lockSwap = _defChipLockSwap;
                _chip.lockReplace = _defChipLockReplace;
                if (_chip.shell == this)
                {
                    _chip.shell = null;
                }
                Destroy(gameObject);
            }
        }
    }
}
