/*
 * A juice chip, locked against destroy, match and replace, that is collected once it rests on a
 * slot with a collector. Update starts CollectChipFunction when the chip sits exactly on its slot,
 * is not swapping and gravity may run. The coroutine holds the session's matching counter, reports
 * the item to the level logic and removes the chip if the collect is accepted.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Match3Engine
{
    public class Juice : Collectible
    {
        public SpriteRenderer Sr;
        public Sprite[] sprites;

        private const string ClickAnimation = "JuiceChipClick";
        private const string JuiceChipUpAnimation = "JuiceChipUp";

        Chip chip;

        bool _matching;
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

        /// <summary>
        /// Flipped to true by the first collect and never flipped back, so Update starts at most
        /// one collect, even after a failed one.
        /// </summary>
        bool _doubleCollectBlock = false;
        void Awake()
        {
            if (!Sr)
                Sr = GetComponentInChildren<SpriteRenderer>();

            chip = GetComponent<Chip>();
            chip.lockDestroy = true;
            chip.lockMatch = true;
            chip.lockReplace = true;
            chip.chipType = "Juice";
            chip.bonus = Chip.BonusType.Bonus;

            cId = chip.id;

            FieldAssistant.main.CacheItem(this);
        }

        private void OnEnable()
        {
            SafePlayAnimation(JuiceChipUpAnimation, PlayMode.StopAll);
        }

        void OnDestroy()
        {
            matching = false;
            FieldAssistant.main.RemoveCachedItem(this);
        }

        void Update()
        {
            // The position must equal the slot's exactly, so the check fails while the chip is
            // still falling.
            if (chip.parentSlot && chip.transform.position == chip.parentSlot.transform.position
                    && !chip.swappingAnim
                    && chip.parentSlot.slot
                    && chip.parentSlot.slot.GetCollector()
                    && SessionAssistant.main.CanIGravity() && !_doubleCollectBlock)
            {
                StartCoroutine(CollectChipFunction());
            }
        }

        public override Chip GetChip()
        {
            return chip;
        }

        /// <summary>
        /// Destroy requests only clear the destroing flag; the juice leaves the board only by being
        /// collected.
        /// </summary>
        public void DestroyChipFunction()
        {
            chip.destroing = false;
        }

        public void OnClickAnimation()
        {
            SafePlayAnimation(ClickAnimation, PlayMode.StopAll);
        }

        private IEnumerator CollectChipFunction()
        {
            matching = true;
            _doubleCollectBlock = !_doubleCollectBlock;
            yield return new WaitForSeconds(0.1f);

            LevelLogic logic = SessionAssistant.logic;
            CollectItemData colData = new CollectItemData();
            colData.id = cId;
            colData.item = transform;
            colData.bornPos = transform.position;
            colData.upScale = 1;

            // On success the chip is detached and destroyed. On failure it only releases matching
            // and stays in place.
            if (logic.Collect(colData))
            {
                AudioAssistant.Shot("JamBottom");
                matching = false;

                chip.ParentRemove();

                Destroy(gameObject);
            }
            else
            {
                Debug.Log("<color=red>Error - Not Collect Juice!</color>");
                matching = false;
            }

        }
    }
}
