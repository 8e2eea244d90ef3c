/*
 * A bonus chip that grants extra moves when destroyed. Awake marks the sibling Chip as friable,
 * flags it as a bonus, locks it against matching, swapping and replacing, and adds it to the field
 * cache. Initialize shows the sprite for MovesCount. DestroyChipFunction plays the destroy
 * animation and sound, applies an ExtraMoves of MovesCount to the level after 0.1 s, detaches the
 * chip, and destroys the object once the animation stops.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Match3Engine
{
    public class Cap : ChipBehaviour
    {
        public SpriteRenderer Sr;
        public int LockPower = 0;
        public int MovesCount;
        public Sprite[] sprites;
        private Chip chip;
        private bool _matching = false;
        /// <summary>
        /// Keeps chip.matching and the session matching counter in step and ignores repeated
        /// values, so the counter changes once per transition.
        /// </summary>
        public virtual bool matching
        {
            get
            {
                return _matching;
            }

            set
            {
                if (value == _matching) { return; }
                _matching = value;
                chip.matching = _matching;
                if (_matching)
                {
                    SessionAssistant.main.matching++;
                }
                else
                {
                    SessionAssistant.main.matching--;
                }
            }
        }

        void Awake()
        {
            if (!Sr)
            {
                Sr = GetComponentInChildren<SpriteRenderer>();
            }
            chip = GetComponent<Chip>();
            chip.chipType = "FM";
            chip.lockMatch = true;
            chip.lockSwap = true;
            chip.lockReplace = true;
            chip.friable = true;
            chip.bonus = Chip.BonusType.Bonus;
            FieldAssistant.main.CacheItem(this);
        }

        void OnDestroy()
        {
            matching = false;
            FieldAssistant.main.RemoveCachedItem(this);
        }

        public override Chip GetChip()
        {
            return chip;
        }

        public void Initialize()
        {
            // Sprites follow the move count starting at 1, so MovesCount 3 uses sprites[2]; a
            // zero, negative or too-large count leaves the current sprite.
            if (MovesCount - 1 >= 0 && MovesCount - 1 < sprites.Length)
            {
                Sr.sprite = sprites[MovesCount - 1];
            }
        }

        IEnumerator DestroyChipFunction()
        {
            // A destroy-locked chip is kept, and destroing is reset so it no longer reads as being
            // destroyed.
            if (chip.lockDestroy)
            {
                chip.destroing = false;
                yield break;
            }

            matching = true;

            Animation anim = GetComponent<Animation>();
            chip.animations.PlayDestroyAnimation(anim, false);
            AudioAssistant.Shot("ChipCrush");
            yield return new WaitForSeconds(0.1f);

            LevelLogic level = SessionAssistant.logic;

            ExtraMoves data = new ExtraMoves();
            data.Count = MovesCount;

            level.ApplyGoods(data);
            
            matching = false;
            chip.ParentRemove();

            WaitWhile wait_anim = new WaitWhile(() => { return anim.isPlaying; });
            yield return wait_anim;
            Destroy(gameObject);
        }
    }
}
