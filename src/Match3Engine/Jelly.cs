/*
 * Jelly is a layered overlay on one slot whose level counts the hits it has left. Every match or
 * explosion in its cell starts JellyCrush, which plays an effect, lowers level and mirrors it into
 * field.jellies. At zero it plays the fade-out animation, waits for it to finish, reports a
 * collected item and destroys itself. Matches next to it return true and change nothing.
 */
using UnityEngine;
using System.Collections;

namespace Match3Engine
{

    public class Jelly : Immovable
    {
        public Slot slot;
        public Sprite[] sprites;

        SpriteRenderer sr;

        public int level = 1;

        void Awake()
        {
            sr = GetComponent<SpriteRenderer>();
            FieldAssistant.main.CacheItem(this);
        }

        void OnDestroy()
        {
            FieldAssistant.main.RemoveCachedItem(this);
        }

        public override void Initialize()
        {
            // Level n shows sprites[n-1]; a level past the end of sprites leaves the current
            // sprite in place.
            if (level - 1 < sprites.Length)
            {
                sr.sprite = sprites[level - 1];
            }
        }

        public override Chip GetChip()
        {
            return slot.GetChip();
        }

        public bool ProcessMatchIn()
        {
            StartCoroutine(JellyCrush());
            return true;
        }

        public bool ProcessExplodeIn()
        {
            StartCoroutine(JellyCrush());
            return true;
        }

        public bool ProcessMatchNear()
        {
            return true;
        }

        IEnumerator JellyCrush()
        {
            AudioAssistant.Shot("GrassCrush");
            GameObject obj = ContentAssistant.main.GetItem("LeafCrash", transform.position);
            ParticleEffect pEffect = obj.GetComponent<ParticleEffect>();
            if (pEffect != null)
            {
                pEffect.KillObject();
            }

            level--;
            // field.jellies always holds the remaining level for this cell, 0 once it is cleared.
            FieldAssistant.main.field.jellies[slot.x, slot.y] = level;
            if (level == 0)
            {
                Animation anim = GetComponent<Animation>();
                anim.Play("GrassFadeOut");

                // Waits until the fade-out finishes before reporting and destroying, so the
                // animation plays in full.
                yield return new WaitWhile(() => anim.isPlaying);

                LevelLogic logic = SessionAssistant.logic;
                CollectItemData item = new CollectItemData();
                item.id = 18;
                item.item = transform;
                // The item is flagged simple and has no bornPos or prefabName set.
                item.simple = true;

                logic.Collect(item);
                Destroy(gameObject);
            }
            else
            {
                int newLevel = level - 1;
                if (newLevel >= 0 && newLevel < sprites.Length)
                {
                    sr.sprite = sprites[level - 1];
                }
            }
        }
    }
}
