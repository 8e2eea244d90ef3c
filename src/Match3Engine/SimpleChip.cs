/*
 * Makes a plain chip collectible. On destroy, it first offers itself to the level logic as a
 * flying collect item, and only falls back to DestroyChipNowRoutine if the logic refuses. The
 * matching property copies its flag onto the chip and raises or lowers
 * SessionAssistant.main.matching, so every increase is paired with a decrease.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Match3Engine
{
	public partial class SimpleChip : Collectible
	{
        public SpriteRenderer Sr;
		public Sprite[] sprites;

		private Chip chip;
		private bool _matching;
		/// <summary>
		/// Prefix of the fly prefab name; for example, chip id 3 gives Fly3.
		/// </summary>
		private const String FlyChipPrefix = "Fly";

		public bool matching
		{
			get { return _matching; }
			// Acts only on a real change, so the session matching counter always rises and falls
			// in pairs.
			set
			{
				if (value == _matching) { return; }
				_matching = value;
				chip.matching = _matching;
				if (_matching) { SessionAssistant.main.matching++; }
				else { SessionAssistant.main.matching--; }
			}
		}

		public void Awake()
		{
			// Uses the assigned renderer, or else the first one found among the children.
			if(!Sr)
				Sr = GetComponentInChildren<SpriteRenderer>();
			chip = GetComponent<Chip>();
            // Overwrites the chip type and copies the chip id into cId for collection requests.
            chip.chipType = "Berry";
            cId = chip.id;
            FieldAssistant.main.CacheItem(this);
            // An empty sprite array keeps the prefab's own sprite.
            if (sprites.Length > 0)
            {
                Sr.sprite = sprites[UnityEngine.Random.Range(0, sprites.Length)];
            }
        }

        void OnDestroy()
		{
			// Releases any matching count still held, so the session counter is not left raised.
			matching = false;
			FieldAssistant.main.RemoveCachedItem(this);
		}

		public override Chip GetChip()
		{
			return chip;
		}

        private IEnumerator DestroyChipFunction()
        {
            // A destroy-locked chip, such as one under a Shell, clears its pending destroy flag
            // and stays on the board.
            if (chip.lockDestroy)
            {
                chip.destroing = false;
                yield break;
            }
            matching = true;
            var logic = SessionAssistant.logic;
            // Describes the item that flies to the goal: it scales up to 1.1, waits 0.5 seconds on
            // the click start animation, then ends at scale factor 1.
            var collectItemData = new CollectItemData()
            {
                id = cId,
                item = transform,
                bornPos = transform.position,
                upScale = 1.1f,
                prefabName = FlyChipPrefix + cId,
                idSign = (int)chip.signType,
                waitStartAnimationDuration = .5f,
                hasCustomAnimation = true,
                startAnimationTrigger = "click",
                isCustomEndScale = true,
                endScaleFactor = 1
            };
            // If the logic accepts the item, the chip leaves the board without collapsing into a
            // powerup and is returned through PoolObject.Push; otherwise DestroyChipNowRoutine
            // takes over.
            if (logic.Collect(collectItemData))
            {
                AudioAssistant.Shot("ChipCrush");
                chip.collapseToPowerup = false;
                matching = false;
                chip.ParentRemove();
                chip.OnDestroyMy();
                GetComponent<Pool.PoolObject>().Push();
            }
            else
            {
                yield return DestroyChipNowRoutine();
            }
        }
    }
}
