/*
 * Makes a chip act as a rainbow power-up: it locks matching and replacement, runs an idle effect
 * and answers click input. When destroyed after the event that created it, with a plain chip in
 * its previous slot, it activates against that chip's id. Lightning spreads in waves.
 * ActivateRainbow draws a bolt from each source to each target and notifies the target's slot.
 * After lightningDuration it repeats with those targets that have their own entry in
 * _lightningPaths. The matching flag keeps SessionAssistant's shared matching count balanced.
 */
using System.Collections;
using System.Collections.Generic;
using Core.InputModule.Handlers;
using DG.Tweening;
using Match3Engine.Extension;
using UnityEngine;

namespace Match3Engine
{
    public partial class Rainbow : ChipBehaviour, IInputHandler
    {
        public SpriteRenderer Sr;
        public Sprite[] sprites;
        public bool isInstantlyLightning;
        public float lightningDuration;
        [SerializeField]
        private Animator animator;
        [SerializeField]
        private GameObject idleEffect;
        [SerializeField]
        private GameObject boomEffect;
        
        /// <summary>
        /// Sort-order offsets added when the boom effect turns on and subtracted when it turns off.
        /// </summary>
        private const int AdditionalBoomEffectSortOrder = 50;
        private const int AdditionalRainbowSortOrder = 150;

        private Chip chip;
        private int _actId;
        private int birth;
        private bool _matching;
        private float _tempDistance;

        private class DistanceTransformData
        {
            public Transform Start { get; set; }

            public Transform End { get; set; }

            public float Distance { get; set; }
        }

        private DistanceTransformData _tempDTData = new DistanceTransformData();
        private List<Transform> _tempSlotList = new List<Transform>();
        /// <summary>
        /// Maps a hit transform to the transforms lightning continues to; ActivateRainbow uses it
        /// to choose the next wave's sources.
        /// </summary>
        private Dictionary<Transform, List<Transform>> _lightningPaths = new Dictionary<Transform, List<Transform>>();
        /// <summary>
        /// Scratch table for the next wave, cleared at the start of every ActivateRainbow pass.
        /// </summary>
        private Dictionary<Transform, List<Transform>> _tempLightningPaths = new Dictionary<Transform, List<Transform>>();
    	private Dictionary<Transform, List<Transform>> _tempLightningPathsForInstantlyLightning = new Dictionary<Transform, List<Transform>>();
        private List<SmoothLightningManager> _lightningList = new List<SmoothLightningManager>();

        public float LightningBornDelay = 0.1f;
        public float LightningLifeTime = 1f;
        public Color LightningColor = Color.white;

        private const string RotateKey = "rotate";

        /// <summary>
        /// Same transition rule as the lizard: the shared counter changes only when the value
        /// actually flips.
        /// </summary>
        bool matching
        {
            get
            {
                return _matching;
            }
            set
            {
                if (value == _matching)
                    return;
                _matching = value;
                chip.matching = _matching;
                if (_matching)
                    SessionAssistant.main.matching++;
                else
                    SessionAssistant.main.matching--;
            }
        }
        
        void Awake()
        {
            if (!Sr) Sr = GetComponentInChildren<SpriteRenderer>();
            chip = GetComponent<Chip>();
            chip.lockMatch = true;
            chip.lockReplace = true;
            chip.powerup = Chip.PowerupType.Rainbow;
            // Records the session event count at creation, so DestroyChipFunction can refuse to
            // fire during the event that created this rainbow.
            birth = SessionAssistant.EventCount;
            AudioAssistant.ShotIfReady("CreateBomb");
            
            FieldAssistant.main.CacheItem(this);
        }

        void OnDestroy()
        {
            matching = false;
            FieldAssistant.main.RemoveCachedItem(this);
        }

        void Start()
        {
            // Destruction stays locked from Start, so activation needs lockDestroy to be cleared
            // first.
            chip.lockDestroy = true;
            chip.animController.PlayAnimation("BombIdle", true);
            idleEffect.SetActive(true);
        }

        public override Chip GetChip()
        {
            return chip;
        }

        /// <summary>
        /// Activates only if destruction is unlocked, the current event is not the birth event, and
        /// the previous slot holds a chip with BonusType.None. That chip's id becomes the target;
        /// in every other case destroing is reset to false.
        /// </summary>
        void DestroyChipFunction()
        {
            if (!chip.lockDestroy && birth != SessionAssistant.EventCount &&
                chip.prevSlot && chip.prevSlot.slot && chip.prevSlot.GetChip() && chip.prevSlot.GetChip().bonus == Chip.BonusType.None)
            {
                ActivateForChips(chip.prevSlot.GetChip().id);
            }

            else chip.destroing = false;
        }

        public void ActivateForChips(int id)
        {
            // The id is kept in a field for the activation coroutine, and destroing is set before
            // the coroutine starts.
            _actId = id;
            chip.destroing = true;
            StartCoroutine(ActivateForChipsRoutine());
        }

        void FadeLightning(SmoothLightning lightning)
        {
            if (lightning)
                lightning.Fade();
        }

        public void OnPointerDown(IHandlerVisitor visitor)
        {
        }

        public void OnPointerUp(IHandlerVisitor visitor)
        {
        }

        public void OnPointerClick(IHandlerVisitor visitor)
        {
            visitor.OnChipClick(GetChip());
        }

        /// <summary>
        /// Spawns the "Click" content item at the rainbow's position and calls KillObject on its
        /// particle effect when it has one.
        /// </summary>
        public void OnPointerDoubleClick(IHandlerVisitor visitor)
        {
            var go = ContentAssistant.main.GetItem("Click", transform.position);
            var particleEffect = go.GetComponent<ParticleEffectBase>();
            if (particleEffect != null)
            {
                particleEffect.KillObject();
            }
        }

        public void OnPointerSwap(IHandlerVisitor visitor, Side swapSide)
        {
        }

        public void OnPointerMove(IHandlerVisitor visitor, Vector3 position)
        {
        }

        /// <summary>
        /// Single-pass variant: it draws every bolt and notifies every slot at once, with no delay
        /// and no follow-up waves.
        /// </summary>
        void ActivateRainbowInstantlyLightning(Dictionary<Transform, List<Transform>> paths)
        {
            foreach (var path in paths)
            {
                foreach (var tr in path.Value)
                {
                    var sl = SmoothLightningManager.Create(path.Key, tr);

                    // Each target is expected to sit under a Slot, which receives the hit.
                    tr.GetComponentInParent<Slot>().OnRainbowHit();

                    _lightningList.Add(sl);
                }
            }
        }

        /// <summary>
        /// The idle effect is switched off for both values. Sort orders move up by 150 and 50 when
        /// active and back down when inactive, so calls must pair true with false to restore them;
        /// a renderer order of 10 goes to 160 and back to 10.
        /// </summary>
        void SetBoomEffectActive(bool active)
        {
            idleEffect.SetActive(false);
            boomEffect.SetActive(active);
            Sr.sortingOrder += active ? AdditionalRainbowSortOrder : -AdditionalRainbowSortOrder;
            
            var psRenderers = boomEffect.GetComponentsInChildren<ParticleSystemRenderer>();
            foreach (var psRenderer in psRenderers)
            {
                psRenderer.sortingOrder += active ? AdditionalBoomEffectSortOrder : -AdditionalBoomEffectSortOrder;
            }
        }

        /// <summary>
        /// Runs one lightning wave and recurses for the next one. The paths dictionary is emptied
        /// and refilled in place, so the caller's dictionary ends up empty once no target has
        /// follow-up entries.
        /// </summary>
        IEnumerator ActivateRainbow(Dictionary<Transform, List<Transform>> paths)
        {
            _tempLightningPaths.Clear();

            foreach (var path in paths)
            {
                foreach (var tr in path.Value)
                {
                    var sl = SmoothLightningManager.Create(path.Key, tr);

                    tr.GetComponentInParent<Slot>().OnRainbowHit();

                    _lightningList.Add(sl);
                    if (_lightningPaths.ContainsKey(tr))
                    {
                        // The follow-ups are collected before the wait, but they are only copied
                        // into paths after lightningDuration has passed.
                        _tempLightningPaths.Add(tr, _lightningPaths[tr]);
                    }
                }
            }

            yield return new WaitForSeconds(lightningDuration);
            paths.Clear();
            foreach (var p in _tempLightningPaths)
            {
                paths.Add(p.Key, p.Value);
            }
            // Recursion stops when no target of this wave had an entry in _lightningPaths.
            if (paths.Keys.Count > 0)
            {
                yield return StartCoroutine(ActivateRainbow(paths));
            }
        }
    }
}
