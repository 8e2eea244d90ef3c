/*
 * Makes a chip act as a collectible nut. Awake sets up the sibling Chip as friable and locked
 * against matching and replacing, then adds itself to the field cache. When DestroyChipFunction
 * runs, the acorn is first offered to the level logic as a collect item. If the level accepts it,
 * the object is removed at once; otherwise a crush animation, particle effect and sound play
 * before removal. The matching property keeps the chip flag and the session's matching counter in
 * step, and OnDestroy resets it to false so the counter stays balanced.
 */
using System.Collections;
using UnityEngine;

namespace Match3Engine
{
    public class Acorn : Collectible
    {
        public SpriteRenderer Sr;
        public int LockPower = 0;
        public Chip chip;
        public Sprite[] sprites;
        private bool _matching = false;
        /// <summary>
        /// A repeated value returns early, so the session counter moves by exactly one per real
        /// transition; this is what lets OnDestroy set false unconditionally.
        /// </summary>
        public bool matching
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
            chip.chipType = "Nut";
            chip.friable = true;
            chip.lockMatch = true;
            chip.lockReplace = true;
            // cId is copied from the chip id so the CollectItemData sent later carries the chip's
            // identity.
            cId = chip.id;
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


        IEnumerator DestroyChipFunction()
        {
            // A destroy-locked chip is left in place, and destroing is cleared so the chip no
            // longer reads as being destroyed.
            if (chip.lockDestroy)
            {
                chip.destroing = false;
                yield break;
            }

            matching = true;

            LevelLogic level = SessionAssistant.logic;

            CollectItemData data = new CollectItemData();
            data.id = cId;
            data.item = this.transform;
            data.bornPos = this.transform.position;
            data.upScale = 1;
            data.prefabName = "FlyAcorn";

            // When Collect returns true the chip is detached and the object destroyed immediately,
            // skipping the crush routine; otherwise the crush routine below runs.
            if (level.Collect(data))
            {
                matching = false;
                chip.ParentRemove();
                Destroy(gameObject);
                yield break;
            }

            yield return StartCoroutine(DestroyChipNowRoutine());
        }

        /// <summary>
        /// ParentRemove runs after 0.1 s, before the destroy animation ends, while the GameObject
        /// itself is destroyed only once the Animation has stopped playing.
        /// </summary>
        IEnumerator DestroyChipNowRoutine()
        {
            Animation anim = GetComponent<Animation>();
            chip.animations.PlayDestroyAnimation(anim, false);
            GameObject effects = ContentAssistant.main.GetItem("AcornCrush", transform.position);
            ParticleEffect effect = effects.GetComponent<ParticleEffect>();
            if (effect != null)
            {
                effect.KillObject();
            }
            AudioAssistant.Shot("ChipCrush");
            yield return new WaitForSeconds(0.1f);
            matching = false;
            chip.ParentRemove();

            WaitWhile wait_anim = new WaitWhile(() => { return anim.isPlaying; });
            yield return wait_anim;
            Destroy(gameObject);
        }
    }

}
