/*
 * Locks a chip under a soil layer. Soil takes hits like Shell, but it locks matching instead of
 * destruction and lifts the chip's art 40 sorting orders, with an overlay drawn on top. While the
 * soil exists, Update keeps it on the chip's position. Whenever SessionAssistant.main.changes
 * moves, Update schedules DetectBorders, at most once every 0.2 seconds, so the BorderedTile edges
 * join neighbouring soil. Each hit in a new event lowers power. At zero the locks are restored,
 * the sorting lift is undone, the chip returns to its idle animation and the soil object is
 * destroyed. The process handlers report the hit as absorbed unless the chip is a bonus with
 * little power left.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Match3Engine
{
    public class Soil : Shell
    {
        /// <summary>
        /// Sprite drawn over the locked chip, one order above its highest lifted renderer.
        /// </summary>
        public UnityEngine.Sprite chipOverlay;
        public float chipScale = 1f;

        protected BorderedTile _tile;
        protected SpriteRenderer _midSr;
        protected SpriteRenderer _topSr;

        /// <summary>
        /// Soil saves and forces lockMatch instead of lockDestroy, unlike Shell.
        /// </summary>
        protected bool _defChipLockMatch;
        
        private string prevAnim;
        private int _prevChangesId;
        /// <summary>
        /// _updateBorders marks a pending border refresh, and _nextUpdateTime limits refreshes to
        /// one every 0.2 seconds.
        /// </summary>
        private bool _updateBorders;
        private float _nextUpdateTime;

        void Awake()
        {
            FieldAssistant.main.CacheItem(this);
            // Takes a Chip on the same object as its chip, if there is one; SetChip can replace
            // it.
            _chip = GetComponent<Chip>();
            _sr = GetComponent<SpriteRenderer>();
            _tile = GetComponent<BorderedTile>();
            _eventCountBorn = SessionAssistant.EventCount;
        }

        void OnDestroy()
        {
            FieldAssistant.main.RemoveCachedItem(this);
        }

        void Update()
        {
            if (_prevChangesId != SessionAssistant.main.changes)
            {
                _prevChangesId = SessionAssistant.main.changes;
                _updateBorders = true;
            }
            // For example, a change at t = 1.0 queues DetectBorders for 1.1, and a second change
            // before 1.2 waits until Time.time passes 1.2.
            if (_updateBorders && Time.time > _nextUpdateTime)
            {
                _updateBorders = false;
                _nextUpdateTime = Time.time + 0.2f;
                InvokeHelper.Invoke(DetectBorders, 0.1f);
            }
            if (_chip != null)
            {
                transform.position = _chip.transform.position;
            }
        }

        public override void SetChip(Chip chip)
        {
            _chip = chip;
            // Unlike Shell, always parents to the chip itself and ignores shellRoot.
            transform.SetParent(chip.transform, false);
            Initialize();
        }

        public override void Initialize()
        {
            if (_chip)
            {
                _defChipLockSwap = _chip.lockSwap;
                _defChipLockMatch = _chip.lockMatch;
                _defChipLockReplace = _chip.lockReplace;
                _chip.lockSwap = true;
                _chip.lockMatch = true;
                _chip.lockReplace = true;
				// Chips with id 20 keep their sorting and get no overlay.
				if (_chip.id != 20) { 
					int sortingOrder = 0;
					
					// Deactivating first hides the soil's own renderers from the active-only
					// search below, so only the chip's art is lifted.
					gameObject.SetActive(false);
					SpriteRenderer[] renderers = _chip.GetComponentsInChildren<SpriteRenderer>(false);
					foreach (SpriteRenderer renderer in renderers)
					{
						// Lifts each renderer by 40 and tracks the highest order: orders 5 and 7
						// become 45 and 47, and the overlay goes to 48.
						renderer.sortingOrder += 40;
						if (renderer.sortingOrder > sortingOrder) { sortingOrder = renderer.sortingOrder; }
					}

					ParticleSystem[] particles = _chip.GetComponentsInChildren<ParticleSystem>(false);
					foreach (ParticleSystem ps in particles)
					{
						var psr = ps.GetComponent<Renderer>();
						if (psr)
						{
							psr.sortingOrder += 40;
						}
					}
					gameObject.SetActive(true);

					Animation anim = _chip.GetComponentInChildren<Animation>();
					_chip.animations.PlayLockedAnimation(anim);

					_midSr = Utils.CreateChildSprite(transform, "MidSr", sortingOrder + 1);
					_midSr.sprite = chipOverlay;
				}
			}
            // Reapplies the serialized power to build the top sprite, then computes the edges for
            // the current neighbours.
            SetPower(power);
            DetectBorders();
        }

        public override void SetPower(int power)
        {
            this.power = Mathf.Max(0, power);
            // The base sprite covers power 1; any power n above 1 adds a top sprite sprites[n -
            // 2], so power 3 shows sprites[1] two orders above the base.
            if (this.power > 1)
            {
                if (_topSr == null)
                {
                    _topSr = Utils.CreateChildSprite(transform, "TopSr", _sr.sortingOrder + 2);
                }
                _topSr.sprite = sprites[this.power - 2];
            }
            else
            {
                if (_topSr)
                {
                    GameObject.Destroy(_topSr);
                }
            }
        }

        /// <summary>
        /// TryDestroyFunction never yields a value, so the hit is applied before the return is
        /// read. The chip stays protected unless it is a bonus whose remaining power is 1 or less,
        /// for example power 2 dropping to 1.
        /// </summary>
        public override bool ProcessMatchIn()
        {
            StartCoroutine(TryDestroyFunction());
            return GetChip().bonus != Chip.BonusType.Bonus || power > 1;
        }

        public override bool ProcessExplodeIn()
        {
            StartCoroutine(TryDestroyFunction());
            return GetChip().bonus != Chip.BonusType.Bonus || power > 1;
        }

        /// <summary>
        /// Unlike Shell, any neighbouring match hits the soil, whether or not the chip is friable.
        /// </summary>
        public override bool ProcessMatchNear(int nearId)
        {
            if (GetChip())
            {
                StartCoroutine(TryDestroyFunction());
                return GetChip().bonus != Chip.BonusType.Bonus || power > 1;
            }
            return false;
        }

        protected override IEnumerator TryDestroyFunction()
        {
            if (_eventCountBorn == SessionAssistant.EventCount) { yield break; }
            if (power <= 0) { yield break; }
            _eventCountBorn = SessionAssistant.EventCount;
            SetPower(power - 1);
            // The crush effect is the one named by CrushEffectName.
            GameObject go = ContentAssistant.main.GetItem(CrushEffectName);
            go.transform.position = transform.position;
            AudioAssistant.Shot("GroundCrush");
            // At zero the saved locks return, every chip sprite and particle renderer drops 40
            // orders to undo the lift, and the chip goes back to its idle animation before the
            // soil object is destroyed.
            if (power == 0)
            {
                _chip.lockSwap = _defChipLockSwap;
                _chip.lockMatch = _defChipLockMatch;
                _chip.lockReplace = _defChipLockReplace;
                _chip.shell = null;
				if (_chip.id != 20) {
				SpriteRenderer[] renderers = _chip.GetComponentsInChildren<SpriteRenderer>();
				foreach (SpriteRenderer renderer in renderers)
				{
					renderer.sortingOrder -= 40;
				}
				ParticleSystem[] particles = _chip.GetComponentsInChildren<ParticleSystem>(false);
				foreach (ParticleSystem ps in particles)
				{
					var psr = ps.GetComponent<Renderer>();
					if (psr)
					{
						psr.sortingOrder -= 40;
					}
				}
				}
				gameObject.SetActive(false);
					Animation anim = _chip.GetComponentInChildren<Animation>();
					_chip.animations.PlayIdleAnimation(anim);
				Destroy(gameObject);
			}
        }

        private void DetectBorders()
		{
			// Needs a chip in a slot; otherwise the tile keeps its previous edges.
			if (!_chip || !_chip.parentSlot) { return; }

			Slot slot = _chip.parentSlot.slot;

			foreach (KeyValuePair<int, int[]> pair in Utils.DirMap)
			{
				int[] delta = pair.Value;
				Slot s = FieldAssistant.main.GetSlot(slot.x + delta[0], slot.y + delta[1]);
				if (s != null && s.GetChip() != null)
				{
					// A side is false when the neighbour chip has id 12 or is also under Soil. It
					// is true otherwise, including when the neighbour slot is missing or empty.
					_tile.Env[pair.Key] = s.GetChip().id != 12 && (s.GetChip().shell == null || !(s.GetChip().shell is Soil));
				}
				else
				{
					_tile.Env[pair.Key] = true;
				}
			}
			_tile.UpdateState();
		}
    }
}
