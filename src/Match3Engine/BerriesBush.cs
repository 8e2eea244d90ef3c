/*
 * A multi-hit block that yields berries. Each accepted hit plays the hit animation, marks one
 * berry as pending and lowers the block's level, which is mirrored in the field's block record.
 * Collect hands the pending berry to the level logic as a flying item with id 13. When the level
 * reaches zero, the bush collects, restores gravity to its slot and destroys itself.
 */
using UnityEngine;
using Match3Engine;

namespace Match3Engine
{
	public class BerriesBush : Block
	{
		[SerializeField] private Transform bornPivot;
		[SerializeField] private GameObject[] coins;

		private bool isNeedCollect;

		void Awake()
		{
			FieldAssistant.main.CacheItem(this);
		}

		private void OnEnable() { Refresh(); }

		void OnDestroy()
		{
			FieldAssistant.main.RemoveCachedItem(this);
		}

		public override void Initialize()
		{
			// Gravity is switched off so chips do not fall through the bush's slot; it is restored
			// when the bush is destroyed.
			slot.gravity = false;
			eventCountBorn = SessionAssistant.EventCount;
		}

		public override void TryCrush()
		{
			// Takes at most one hit per board event. Setting eventCountBorn at Initialize also
			// ignores a hit during the event that created the bush.
			if(eventCountBorn == SessionAssistant.EventCount)
				return;

			eventCountBorn = SessionAssistant.EventCount;

			// If the previous hit's animation is still playing and its berry is still pending, the
			// berry is collected now, before the animation restarts, so it is not lost.
			if (anim.isPlaying && isNeedCollect)
				Collect();

			AudioAssistant.Shot("BlockCrush");            
			isNeedCollect = true;

			anim.Stop();
			anim.Play("BerriesBung");


			if (level <= 1)
			{
				for (int ii = 0; ii < coins.Length; ii++)
					coins[ii].SetActive(false);
			}

			// The decremented level is written back so the field's block record stays in step with
			// the bush.
			FieldAssistant.main.field.blocks[slot.x,slot.y] = --level;

			if (level <= 0)
			{
				Collect();
				slot.gravity = true;
				Destroy(gameObject);
			}
		}

		public override void OnClick()
		{
			if(anim)
				anim.Play("Click");
		}

		private void Refresh()
		{
			anim.Stop();

			for (int ii = 0; ii < coins.Length; ii++)
				coins[ii].SetActive(true);
		}

		private void Collect()
		{
			if (isNeedCollect)
			{
				isNeedCollect = false;

				LevelLogic lgc = SessionAssistant.logic;

				CollectItemData cid = new CollectItemData();
				cid.id = 13;
				cid.prefabName = "FlyBerryFromBush";
				cid.item = transform;
				cid.bornPos = bornPivot.position;
				cid.upScale = 1;

				lgc.Collect(cid);
			}
		}

        private void PlayCorkSound()
        {
            AudioAssistant.Shot("CorkSound");
        }
	}
}
