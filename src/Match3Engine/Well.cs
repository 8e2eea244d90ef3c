/*
 * A block that loses one level per crush event. When its level reaches zero it converts chips
 * through its chip slots, and 0.8 seconds later it refills to level 3. Initialize turns off
 * gravity on its slot, hides the chip slots and level sprites, and stamps the current event count
 * so it cannot be crushed in the event where it was born.
 */
using UnityEngine;

namespace Match3Engine
{
	public class Well : Block
	{		
		public Sprite[] chipSprites;
		public Transform[] chipSlots;
		public SpriteRenderer[] levelSprites;

		// Use this for initialization
		void Awake ()
		{
			FieldAssistant.main.CacheItem(this);
		}
		
		void OnDestroy()
		{
			FieldAssistant.main.RemoveCachedItem(this);
		}
		
		public override void Initialize()
		{
			slot.gravity = false;
			
			
			// Well block sometimes got a crush on start of board, so we just return, we don't process match on them
			eventCountBorn = SessionAssistant.EventCount;

            foreach (var t in chipSlots)
            {
                t.GetComponent<SpriteRenderer>().sprite = sprites[0];
                t.gameObject.active = false;

            }

			
			for (int i = 0; i < levelSprites.Length; i++)
			{
				levelSprites[i].enabled = false;
			}
		}
				
		public override void TryCrush()
		{
			// brick cannot be destroyed by falling another tile into it
			if (eventCountBorn == SessionAssistant.EventCount)
			{
				return;
			}
			
			// if the brick is just born, block event, otherwise get unexpected destroy
			eventCountBorn = SessionAssistant.EventCount;		
			
			if (level <= 0)
			{
				return;
			}
			
			GameObject item = ContentAssistant.main.GetItem("SeptaCrushDark", transform.position);
			
			
			// The crush effect is spawned at the well's position, and KillObject is called only
			// when it carries a ParticleEffect.
			var effect = item.GetComponent<ParticleEffect>();
			
			if (effect != null)
			{
				effect.KillObject();
			}

			AudioAssistant.Shot("RopeCrush");
			level--;
			
			if (level <= 0)
			{

				level = 0;
				

                // Chip slots are activated but tinted clear; Restore later turns them white.
                foreach (var t in chipSlots)
                {
                    t.gameObject.active = true;
                    t.GetComponent<SpriteRenderer>().color = Color.clear;
                }					



				for (int i = 0; i < levelSprites.Length; i++)
				{
					levelSprites[i].enabled = false;
				}				
				
				Debug.Log(chipSlots.Length);
				// Hands the chip slot transforms, the slot coordinates, this block's id and 5 to
				// the boost manager; Restore is then scheduled.
				BoostManager.ApplyChipConvertWell(chipSlots, slot.x, slot.y, id, 5);
                InvokeHelper.Invoke(Restore, 0.8f);
				return;

			}

			// Shows the first level sprites only: with level 2 and three sprites, indices 0 and 1
			// stay enabled and index 2 is hidden.
			for (int i = 0; i < levelSprites.Length; i++)
			{
				if (i > level - 1)
				{
					levelSprites[i].enabled = false;
				}
				else
				{
					levelSprites[i].enabled = true;
				}
			}
			
		}

        protected virtual void Restore()
        {
            // Always resets to 3, whatever the starting level was, and shows every level sprite.
            level = 3;
            foreach (var spriteRenderer in levelSprites)
            {
                spriteRenderer.enabled = true;
            }

            foreach (var chipSlot in chipSlots)
            {
                chipSlot.GetComponent<SpriteRenderer>().color = Color.white;
            }
        }

        public override void OnClick()
		{      
			if (anim)
			{
				anim.Play("Click");
			}
		}


	}
}
