/*
 * A locked field block whose behaviour comes from one of two IFlowerbedImpl strategies, picked
 * from typeFlowerbed in Awake. Each hit lowers its level and updates the level sprites. At zero
 * the strategy waits until gravity is allowed, holds the session's animate and matching counters,
 * and flies up to five new chips of the flowerbed's id onto random suitable slots. It then refills
 * the level sprites back to full. The strategy's _animating flag makes hits do nothing for the
 * whole sequence.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Match3Engine.FlowerbedImpl;

namespace Match3Engine
{
    public class Flowerbed : Block
	{		
		public Transform[] chipSlots;
	    /// <summary>
	    /// Read in Awake, so it must already be set on the prefab before the object wakes.
	    /// </summary>
	    public TypeFlowerBed typeFlowerbed;

		public SpriteRenderer[] levelSprites;

		/// <summary>
		/// Null if typeFlowerbed is neither listed value, since GetImpl returns null then.
		/// </summary>
		private IFlowerbedImpl _impl;
		
		public enum TypeFlowerBed{
			DisActiveRopes,
			ActiveRopes
		}
	
		private void Awake()
		{
			_impl = GetImpl(typeFlowerbed);
			FieldAssistant.main.CacheItem(this);
		}

		private void OnDestroy()
		{
			_impl = null;
			FieldAssistant.main.RemoveCachedItem(this);
		}

        public override void Initialize()
		{
			slot.locked = true;
			slot.gravity = false;
			// The level starts at the number of level sprites; each hit lowers it by one.
			level = levelSprites.Length;
			eventCountBorn = SessionAssistant.EventCount;
			// Every chip slot shows the sprite for this flowerbed's id, the same id the spawned
			// chips get.
			SetTargetsSprites();
            _impl.Initialize(this);
		}

        public override void TryCrush()
		{
		    // Hits are skipped when the stored event count is ahead of the session's or when the
		    // level is finished. Otherwise the current count is stored before the strategy runs.
		    if (eventCountBorn > SessionAssistant.EventCount || SessionAssistant.logic.IsFinished)
		        return;
            eventCountBorn = SessionAssistant.EventCount;
            _impl.TryCrush(this);
        }
		
		public void SetVisibleFuitsOnBox(bool visible, int count)
		{
			for(int i = 0; i < count; i++)
			{
				// count is clamped to the number of chip slots, so a larger count only toggles the
				// slots that exist.
				if(i >= chipSlots.Length) break;
				chipSlots[i].gameObject.SetActive(visible);
			}
		}

		private IFlowerbedImpl GetImpl(TypeFlowerBed implType)
		{
			switch (implType)
			{
				case TypeFlowerBed.ActiveRopes :
					return new ActiveRopesImpl();
				case TypeFlowerBed.DisActiveRopes : 
					return new DisActiveRopesImpl();
			}
			return null;
		}
		
		private void SetTargetsSprites()
		{
			for(int i = 0; i < chipSlots.Length;i++)
			{
				chipSlots[i].GetComponent<SpriteRenderer>().sprite = sprites[id];
			}
		}

	}
}


namespace Match3Engine.FlowerbedImpl
{
	public class ActiveRopesImpl : IFlowerbedImpl
	{
		bool _animating = false;

		List<Slot> _allTargetSlots = new List<Slot>();
		Dictionary<Slot,Chip> _spawnTargetTable = new Dictionary<Slot, Chip>();

		/// <summary>
		/// A slot qualifies if it can be replaced and its chip has no powerup or bonus. Its chip
		/// must also be replaceable, not a collection item, and not on a portal.
		/// </summary>
		System.Predicate<Slot> _replaceCondition = s => SessionAssistant.CanReplaceChip(s, true, false) && s.GetChip().powerup == 0 &&
			s.GetChip().bonus == 0 && SessionAssistant.logic.CanReplaceItem(s.GetChip().id) && 
			!SessionAssistant.logic.CollectionItem(s.GetChip().id) && !s.GetPortal();
		System.Collections.IEnumerator _gravityDelay;
		UnityEngine.YieldInstruction _spawnDelay;
		UnityEngine.YieldInstruction _unfillDuration;
		
		/// <summary>
		/// Yield instructions are built once and reused for every spawn step and unfill step.
		/// </summary>
		public ActiveRopesImpl()
		{
			_spawnDelay = new WaitForEndOfFrame();
			_gravityDelay = Utils.WaitFor(SessionAssistant.main.CanIGravity, 0.25f);
			_unfillDuration = new WaitForSeconds(0.025f);
		}

        /// <summary>
        /// All level sprites start hidden because the starting level equals their count and matches
        /// no index.
        /// </summary>
        public void Initialize(Flowerbed context)
		{
			for (int i = 0; i < context.levelSprites.Length; i++)
			{
				context.levelSprites[i].enabled = false;
			}
		}

        public void TryCrush(Flowerbed context)
		{
			if (!_animating)
			{
				GameObject particle = ContentAssistant.main.GetItem("SeptaCrushDark", context.transform.position);
				ParticleEffect fx = particle.GetComponent<ParticleEffect>();
				if (fx != null) fx.KillObject();
				AudioAssistant.ShotWithLevel("BlockCrush", context.level);
                // The level is lowered after the sound, which receives the level from before the
                // hit.
                context.level--;
				SetFilledSprite(context);
                if (context.level <= 0)
                {
					context.StartCoroutine(Spawn(context));
                }
			}
		}

		/// <summary>
		/// Random indices are retried until one passes CanReplaceChipBox, and that index is
		/// returned.
		/// </summary>
		private int SlotToReplaceChip()
		{
			while(true)
			{
				int index = Random.Range(0,_allTargetSlots.Count);
				Slot slot = _allTargetSlots[index];
				if(SessionAssistant.CanReplaceChipBox(slot,false,false))
				{
					return index;
				}
			}
		}
		
		private IEnumerator Spawn(Flowerbed context)
		{
			_animating = true;
			// A new wait is made for each spawn, since an enumerator that has already run would
			// not wait again.
			_gravityDelay = Utils.WaitFor(SessionAssistant.main.CanIGravity, 0.25f);
			yield return _gravityDelay;
			// Raising animate and matching holds the session while chips are in flight; both are
			// lowered after the chips are placed.
			SessionAssistant.main.animate++;
			SessionAssistant.main.matching++;
			FieldAssistant.main.GetSlots(_replaceCondition, ref _allTargetSlots);
			float maxFlyDuration = 0;
			// The spawn count is the smaller of the target count and five. For example, 3 targets
			// give 3 spawns and 12 give 5.
			int spawnItemsCount = _allTargetSlots.Count >= 5 ? 5 : _allTargetSlots.Count;
			float speedFly = 8f * AnimationAssistant.main.AnimationSettings.Coefficient_SpeedDropBoxChipFly;
			while (spawnItemsCount > 0)
			{
				int index = SlotToReplaceChip();
				Slot s = _allTargetSlots[index];
				// The chosen slot is removed from the list, so no slot receives two chips.
				_allTargetSlots.RemoveAt(index);
				// Each new chip has the flowerbed's id and starts at the flowerbed's position.
				Chip newChip = FieldAssistant.main.GetNewSimpleChip(context.slot.x, context.slot.y, context.transform.position, context.id, 0, 0, true);
				// The chip flies on the Particles sorting layer. If it has no art root component,
				// its first child SpriteRenderer is used instead.
				if(newChip.ArtRootComponent == null)
					newChip.GetComponentInChildren<SpriteRenderer>().sortingLayerName = "Particles";
				else
					newChip.ArtRootComponent.SetLayer("Particles");
				// Flights start at random angles. The longest flight time is kept so the placement
				// step waits for every chip to land.
				float flyDuration = AnimationAssistant.main.CollectElemFlyTo(newChip.transform, s.transform.position, 
					Utils.Rotate2DVec(Vector3.up * 0.5f, Random.Range(0, 360)), 0.00001f, 0.5f, 0.9f, 1, true, speedFly);
					
				
				if(maxFlyDuration < flyDuration)
				{
					maxFlyDuration = flyDuration;
				}
				// A locked slot is held until the new chip is set on it.
				s.locked = true;
				HideTargetChip(s.GetChip(), flyDuration);

				_spawnTargetTable.Add(s, newChip);
				spawnItemsCount--;
				// One frame passes between spawns.
				yield return _spawnDelay;
			}
			yield return new WaitForSeconds(maxFlyDuration);

			foreach (var t in _spawnTargetTable)
			{
				// Chips are placed only after the longest flight has ended, then drawn on the
				// Default layer again and their slots unlocked.
				t.Key.SetChip(t.Value);
				if (t.Value.ArtRootComponent == null) t.Value.GetComponentInChildren<SpriteRenderer>().sortingLayerName = "Default";
				else t.Value.ArtRootComponent.SetLayer("Default");
				t.Key.locked = false;
			}
			
			// Both collections are cleared for the next spawn, since adding a slot already in the
			// table would throw.
			_allTargetSlots.Clear();
			_spawnTargetTable.Clear();
			SessionAssistant.main.animate--;
			SessionAssistant.main.matching--;
			
			yield return Unfill(context);
			
			// Hits are accepted again only after the unfill ends.
			_animating = false;
		}
		
		private void HideTargetChip(Chip chip, float duration)
		{
			if (chip)
			{
				chip.HideChip();
			}
		}
		
		private IEnumerator Unfill(Flowerbed context)
		{
			// The level steps from its current value up to the sprite count, one step per 0.025 s,
			// and ends at full.
			for (int i = context.level; i <= context.levelSprites.Length; i++)
			{
				context.level = i;
				SetFilledSprite(context);
				yield return _unfillDuration;
			}
			context.level = context.levelSprites.Length;
		}

        private void SetFilledSprite(Flowerbed context)
        {
            for (int i = 0; i < context.levelSprites.Length; i++)
            {
                // Only the sprite whose index equals the level is shown. For example, with 3
                // sprites at level 1 only sprite 1 shows, and at level 3 none show.
                if (context.level == i)
                {
                    context.levelSprites[i].enabled = true;
                }
                else
                {
                    context.levelSprites[i].enabled = false;
                }
            }
        }

    }

    /// <summary>
    /// Works like ActiveRopesImpl, with these differences: chips marked to collapse into powerups
    /// are excluded, and the box's chip slots are hidden during the flight. Target chips are also
    /// locked against gravity, and the level sprites fill up cumulatively.
    /// </summary>
    public class DisActiveRopesImpl : IFlowerbedImpl
    {
          bool _animating = false;

        List<Slot> _allTargetSlots = new List<Slot>();
        Dictionary<Slot, Chip> _spawnTargetTable = new Dictionary<Slot, Chip>();

        System.Predicate<Slot> _replaceCondition = s => SessionAssistant.CanReplaceChip(s, true, false) && s.GetChip().powerup == 0 && s.GetChip().bonus == 0 && SessionAssistant.logic.CanReplaceItem(s.GetChip().id) && !SessionAssistant.logic.CollectionItem(s.GetChip().id) && !s.GetChip().collapseToPowerup && !s.GetPortal();
        System.Collections.IEnumerator _gravityDelay;
        UnityEngine.YieldInstruction _spawnDelay;
        UnityEngine.YieldInstruction _unfillDuration;

        public DisActiveRopesImpl()
        {
            _spawnDelay = new WaitForEndOfFrame();
            _gravityDelay = Utils.WaitFor(SessionAssistant.main.CanIGravity, 0.25f);
            _unfillDuration = new WaitForSeconds(0.05f);
        }

        /// <summary>
        /// All sprites start visible, since this strategy shows one sprite per remaining level.
        /// </summary>
        public void Initialize(Flowerbed context)
        {
            for (int i = 0; i < context.levelSprites.Length; i++)
            {
                context.levelSprites[i].enabled = true;
            }
        }

        public void TryCrush(Flowerbed context)
        {
            if (!_animating)
            {
                GameObject particle = ContentAssistant.main.GetItem("SeptaCrushDark", context.transform.position);
                ParticleEffect fx = particle.GetComponent<ParticleEffect>();
                if (fx != null) fx.KillObject();
                AudioAssistant.ShotWithLevel("BlockCrush", context.level);
                context.level--;
                SetFilledSprite(context);
                if (context.level <= 0)
                {
                    context.StartCoroutine(Spawn(context));
                }
            }
        }

        private int SlotToReplaceChip()
        {
            while (true)
            {
                int index = Random.Range(0, _allTargetSlots.Count);
                Slot slot = _allTargetSlots[index];
                if (SessionAssistant.CanReplaceChipBox(slot, false, false))
                {
                    return index;
                }
            }
        }

        private IEnumerator Spawn(Flowerbed context)
        {
            _animating = true;
            // Waits one frame before waiting on the gravity condition.
            yield return new UnityEngine.WaitForEndOfFrame();
            _gravityDelay = Utils.WaitFor(SessionAssistant.main.CanIGravity, 0.25f);
            yield return _gravityDelay;
            SessionAssistant.main.matching++;
            SessionAssistant.main.animate++;
            FieldAssistant.main.GetSlots(_replaceCondition, ref _allTargetSlots);
            float maxFlyDuration = 0;
            float speedFly = 8f * AnimationAssistant.main.AnimationSettings.Coefficient_SpeedDropBoxChipFly;
            int spawnItemsCount = _allTargetSlots.Count >= 5 ? 5 : _allTargetSlots.Count;
            while (spawnItemsCount > 0)
            {
                int index = SlotToReplaceChip();
                Slot s = _allTargetSlots[index];
                _allTargetSlots.RemoveAt(index);
                Chip newChip = FieldAssistant.main.GetNewSimpleChip(context.slot.x, context.slot.y, context.transform.position, context.id, 0, 0, true);
				newChip.GetComponentInChildren<SpriteRenderer>().sortingLayerName = "Particles";

                float flyDuration = AnimationAssistant.main.CollectElemFlyTo(newChip.transform, s.transform.position,
                    Utils.Rotate2DVec(UnityEngine.Vector3.up * 0.5f, Random.Range(0, 360)), 0.00001f, 0.5f, 0.9f, 1, true, speedFly);

                if (maxFlyDuration < flyDuration)
                {
                    maxFlyDuration = flyDuration;
                }
                s.locked = true;
                HideTargetChip(s.GetChip(), flyDuration);

                _spawnTargetTable.Add(s, newChip);
                spawnItemsCount--;
                yield return _spawnDelay;
            }
            // As many chip slot sprites on the box are hidden as chips were launched, so they
            // appear to leave the box.
            context.SetVisibleFuitsOnBox(false, _spawnTargetTable.Count);
            yield return new WaitForSeconds(maxFlyDuration);

            foreach (var t in _spawnTargetTable)
            {
                // Any chip still on the slot is hidden before the new chip replaces it.
                var chip = t.Key.GetChip();
                if (chip != null) chip.HideChip();
                t.Key.SetChip(t.Value);
                t.Value.GetComponentInChildren<SpriteRenderer>().sortingLayerName = "Default";
                t.Key.locked = false;
            }

            _allTargetSlots.Clear();
            _spawnTargetTable.Clear();
            SessionAssistant.main.animate--;
            SessionAssistant.main.matching--;

            yield return Unfill(context);
            // After the unfill, every chip slot sprite on the box is shown again.
            context.SetVisibleFuitsOnBox(true, context.chipSlots.Length);
            _animating = false;
        }

        private void HideTargetChip(Chip chip, float duration)
        {
            if (chip)
            {
                // The chip is locked against gravity even when it has no art root. Without an art
                // root it is not hidden here, but it is hidden when the new chip is placed.
                chip.lockGravity = true;
                if (chip.artRoot == null) return;
                chip.HideChip();
            }
        }

        /// <summary>
        /// Same as the other strategy's unfill, but each step waits 0.05 s.
        /// </summary>
        private IEnumerator Unfill(Flowerbed context)
        {
            for (int i = context.level; i <= context.levelSprites.Length; i++)
            {
                context.level = i;
                SetFilledSprite(context);
                yield return _unfillDuration;
            }
            context.level = context.levelSprites.Length;
        }

        private void SetFilledSprite(Flowerbed context)
        {
            for (int i = 0; i < context.levelSprites.Length; i++)
            {
                // Sprites with an index below the level are shown. For example, at level 2 of 4,
                // sprites 0 and 1 show.
                if (context.level - 1 < i)
                {
                    context.levelSprites[i].enabled = false;
                }
                else
                {
                    context.levelSprites[i].enabled = true;
                }
            }
        }
    }
}
