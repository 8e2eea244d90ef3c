/*
 * A field block that takes hits: each crush plays effects, sends a bonus collect item to the level
 * logic and lowers its level. The new level is written back into the field's block grid. At zero
 * it restores gravity on its slot and destroys itself. It stays registered in the field cache from
 * Awake to OnDestroy.
 */
using UnityEngine;
using Match3Engine.Builder.Resource;

namespace Match3Engine
{
	public class Bottle : Block
    {
		public string collectPrefabName;

		private void Awake()
		{
			FieldAssistant.main.CacheItem(this);
		}

		private void OnDestroy()
		{
			FieldAssistant.main.RemoveCachedItem(this);
		}

		public override void Initialize()
		{
			// Gravity is off so chips above do not fall through the slot while the bottle stands.
			slot.gravity = false;
			sr = GetComponent<SpriteRenderer>();
			eventCountBorn = SessionAssistant.EventCount;
		}

		public override void TryCrush()
		{
			// A second crush with the same session event count is ignored, so one event lowers the
			// level at most once.
			if (eventCountBorn == SessionAssistant.EventCount) return;
			eventCountBorn = SessionAssistant.EventCount;
			
			GameObject particle = ContentAssistant.main.GetItem("BlockCrush", transform.position);
			ParticleEffect fx = particle.GetComponent<ParticleEffect>();
			if (fx != null) fx.KillObject();
			AudioAssistant.Shot("BlockCrush");
			GetComponent<Animation>().Play("BottleBung");
			
			LevelLogic logic = SessionAssistant.logic;			
			CollectItemData collectData = new CollectItemData();
			collectData.id = (int)ChipType.Bonus_ClearCell;
			collectData.prefabName = collectPrefabName;
			collectData.bornPos = transform.position;
			collectData.punchDir = new Vector3(3f, 4f, 0);
			collectData.upScale = 2f;
			logic.Collect(collectData);
			
			level--;
			FieldAssistant.main.field.blocks[slot.x, slot.y] = this.level;
			// At zero the slot is reopened: gravity comes back on, shading is redone and the block
			// is removed.
			if (level == 0)
			{
				slot.gravity = true;
				SlotGravity.Reshading();
				Destroy(gameObject);
			}
		}

        public override void OnClick()
        {
            if (anim) anim.Play("Click");
        }
	}
}
