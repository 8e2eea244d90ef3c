/*
 * An obstacle that fills a slot (a box). Its level is the number of hits it takes; the field's
 * block record mirrors it. A match beside it or a blast on it hits it once per board event
 * (eventCountBorn keeps the event of the last hit); at level 0 it breaks, gives its slot back to
 * gravity and the chips above fall in. Subclasses (bottles, bushes, wells, lawnmowers...) change
 * what a hit does.
 */
using UnityEngine;

namespace Match3Engine
{
	public class Block : MonoBehaviour
	{
		public Slot slot;
		public int level = 1;
		public int id;
		public int color = -1;
		public Sprite[] sprites;
		public Animation anim;

		protected SpriteRenderer sr;
		protected int eventCountBorn;

		void Awake()
		{
			FieldAssistant.main.CacheItem(this);
		}

		void OnDestroy()
		{
			FieldAssistant.main.RemoveCachedItem(this);
		}

		public virtual void Initialize()
		{
			if (slot != null)
			{
				slot.gravity = false;
			}
			sr = GetComponent<SpriteRenderer>();
			if (anim == null)
			{
				anim = GetComponent<Animation>();
			}
			UpdateSprite();
			eventCountBorn = SessionAssistant.EventCount;
		}

		protected void UpdateSprite()
		{
			if (sr != null && sprites != null && level > 0 && level - 1 < sprites.Length)
			{
				sr.sprite = sprites[level - 1];
			}
		}

		public virtual void TryCrush()
		{
			if (eventCountBorn == SessionAssistant.EventCount)
			{
				return;
			}
			eventCountBorn = SessionAssistant.EventCount;

			GameObject particle = ContentAssistant.main.GetItem("BlockCrush", transform.position);
			ParticleEffect fx = particle.GetComponent<ParticleEffect>();
			if (fx != null)
			{
				fx.KillObject();
			}
			AudioAssistant.ShotWithLevel("BlockCrush", level);

			level--;
			FieldAssistant.main.field.blocks[slot.x, slot.y] = Mathf.Max(0, level);
			if (level <= 0)
			{
				slot.gravity = true;
				if (slot.GetBlock() == this)
				{
					slot.SetBlock(null);
				}
				SlotGravity.Reshading();
				Destroy(gameObject);
			}
			else
			{
				UpdateSprite();
			}
		}

		public virtual void OnClick()
		{
			if (anim)
			{
				anim.Play("Click");
			}
		}

		public virtual bool ProcessMatchIn()
		{
			TryCrush();
			return true;
		}

		public virtual bool ProcessExplodeIn()
		{
			TryCrush();
			return true;
		}

		public virtual bool ProcessMatchNear(int nearId)
		{
			TryCrush();
			return true;
		}
	}
}
