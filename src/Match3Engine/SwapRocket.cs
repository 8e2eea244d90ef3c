/*
 * Runs a rocket chip. Once activated, the rocket hides its art, fires a near-match on its own slot
 * and launches homing heads toward chips that share its CubeBooster's id, then destroys itself. A
 * swap activates it with the side it was swapped toward: a rocket on that side fires too, a bomb
 * there is destroyed, and a same-id rocket is given a short extra delay. DestroyLine keeps the
 * session's animate and matching counters raised for the whole run. It waits on a condition that
 * holds only while _countRocketComplict, the count of launched heads, is zero. SetStateEffects and
 * LookRocketHeadAtTarget shape each head as it flies.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Core.InputModule.Handlers;
using Match3Engine.Extension;

using Random = UnityEngine.Random;

namespace Match3Engine
{
    public partial class SwapRocket : Chip
    {
        [SerializeField]
        private SpriteRenderer rocketRenderer;

        [SerializeField]
        private bool isBigRocket;

        [SerializeField]
        private AnimationCurve flyingCurve;

        public float speed = 5f;

        /// <summary>
        /// Makes activation one-shot; both Activate(bool) and ActivateToRocket check it before
        /// firing.
        /// </summary>
        private bool _activated;
        private CubeBooster _cubeBooster;

        private const float HeadRocketAngle = 10f;
        private const float ShortDistance = 1f;
        private const float MiddleDistance = 2.5f;

        private const string ShortDistanceAnimation = "SwapRocket_shot_3";
        private const string MiddleDistanceAnimation = "SwapRocket_shot_2";
        private const string LongDistanceAnimation = "SwapRocket_shot_1";
        /// <summary>
        /// Delay units for DestroyLine, each adding 0.01 seconds. It is set when a same-id rocket
        /// is swapped into this one, and reset to 0 by both Activate and the firing steps.
        /// </summary>
        public int NextSlot = 0;
       
        private IEnumerator _waitForDelay;
        /// <summary>
        /// Heads launched by InitRocket in this run; CanIRocket returns true only when this is
        /// zero.
        /// </summary>
        private int _countRocketComplict = 0;
        
        void Awake()
        {
            _activated = false;
            _cubeBooster = GetComponent<CubeBooster>();
            animController.PlayAnimation("RocketBorn");
            AudioAssistant.ShotIfReady("CreateBomb");
        }
        
        public override void OnEnable()
        {
            animController.PlayAnimation("BombIdle");
        }

        /// <summary>
        /// Hands the event to the visitor, so the input handler can treat rockets separately from
        /// other chips.
        /// </summary>
        public override void OnPointerSwap(IHandlerVisitor visitor, Side swapSide)
        {
            visitor.OnSwapRocketSwap(this, swapSide);
        }

        public override void OnPointerClick(IHandlerVisitor visitor)
        {
            visitor.OnSwapRocketClick(this);
        }

        /// <summary>
        /// Side.Null is a plain activation. Any other side first handles the neighbour in that
        /// direction, then fires this rocket through ActivateToRocket, which skips the move
        /// decrement done by Activate(bool).
        /// </summary>
        public void Activate(Side swapSide, bool isFinish = true)
        {
            NextSlot = 0;
                var chip = default(Chip);
                switch (swapSide)
                {
                    case Side.Null:
                        Activate(isFinish);
                        break;
                    case Side.Top:
                        if (parentSlot != null && parentSlot.slot != null && parentSlot.slot.topSlot != null)
                        {
                            chip = parentSlot.slot.topSlot.GetChip();
                            if (chip != null)
                            {
                                var tempRocket = chip.GetComponent<SwapRocket>();
                                var tempBomb = chip.GetComponent<Bomb>();
                                if (tempRocket)
                                {
                                    // A same-id partner gets NextSlot = CountDestroyChip: a value
                                    // of 5 delays its firing to 0.35 seconds instead of 0.3.
                                    if (id == tempRocket.id)
                                    {
                                        tempRocket.NextSlot = _cubeBooster.CountDestroyChip;
                                    }
                                    tempRocket.ActivateToRocket(isFinish);
                                }
                                else if (tempBomb)
                                {
                                    // A bomb neighbour is destroyed; any other kind of chip is
                                    // left untouched.
                                    chip.DestroyChip();
                                }
                            }
                        }
                        ActivateToRocket(isFinish);
                        break;
                    // Bottom, Left and Right repeat the Top case, each using the neighbour in its
                    // own direction.
                    case Side.Bottom:
                        if (parentSlot != null && parentSlot.slot != null && parentSlot.slot.bottomSlot != null)
                        {
                            chip = parentSlot.slot.bottomSlot.GetChip();
                            if (chip != null)
                            {
                                var tempRocket = chip.GetComponent<SwapRocket>();
                                var tempBomb = chip.GetComponent<Bomb>();
                                if (tempRocket)
                                {
                                    if (id == tempRocket.id)
                                    {
                                        tempRocket.NextSlot = _cubeBooster.CountDestroyChip;
                                    }
                                    tempRocket.ActivateToRocket(isFinish);
                                }
                                else if (tempBomb)
                                {
                                    chip.DestroyChip();
                                }
                            }
                        }
                        ActivateToRocket(isFinish);
                        break;
                    case Side.Left:
                        if (parentSlot != null && parentSlot.slot != null && parentSlot.slot.leftSlot != null)
                        {
                            chip = parentSlot.slot.leftSlot.GetChip();
                            if (chip != null)
                            {
                                var tempRocket = chip.GetComponent<SwapRocket>();
                                var tempBomb = chip.GetComponent<Bomb>();
                                if (tempRocket)
                                {
                                    if (id == tempRocket.id)
                                    {
                                        tempRocket.NextSlot = _cubeBooster.CountDestroyChip;
                                    }
                                    tempRocket.ActivateToRocket(isFinish);
                                }
                                else if (tempBomb)
                                {
                                    chip.DestroyChip();
                                }
                            }
                        }
                        ActivateToRocket(isFinish);
                        break;
                    case Side.Right:
                        if (parentSlot != null && parentSlot.slot != null && parentSlot.slot.rightSlot != null)
                        {
                            chip = parentSlot.slot.rightSlot.GetChip();
                            if (chip != null)
                            {
                                var tempRocket = chip.GetComponent<SwapRocket>();
                                var tempBomb = chip.GetComponent<Bomb>();
                                if (tempRocket)
                                {
                                    if (id == tempRocket.id)
                                    {
                                        tempRocket.NextSlot = _cubeBooster.CountDestroyChip;
                                    }
                                    tempRocket.ActivateToRocket(isFinish);
                                }
                                else if (tempBomb)
                                {
                                    chip.DestroyChip();
                                }
                            }
                        }
                        ActivateToRocket(isFinish);
                        break;
                }                                  
        }

        public void Activate(bool isFinish)
        {
            // A rocket standing in a honey slot does not fire.
            if (_parentSlot.slot.GetHoney())
                return;

            if (!_activated)
            {
                _activated = !_activated;
                destroing = _activated;
                // Takes away one move a second after firing; a swap-side activation never reaches
                // this.
                SessionAssistant.main.StartCoroutine(MovesCount());
                this.isFinish = isFinish;
                StartCoroutine(DestroyLine());
            }
        }

        private System.Collections.IEnumerator MovesCount()
        {
            yield return new WaitForSeconds(1);
            SessionAssistant.MovesCount--;
        }

        public void ActivateToRocket(bool isFinish)
        {
            if (!_activated)
            {
                _activated = !_activated;
                destroing = _activated;
                this.isFinish = isFinish;
                StartCoroutine(DestroyLine());
            }
        }

        public override bool ProcessExplodeIn()
        {
            return false;
        }

        public bool CanIRocket()
        {
            if (_countRocketComplict == 0)
            {
                return true;
            }
            return false;
        }

        private IEnumerator InitRocket()
        {
            // Copies the chip list first, so the list can change while it is being walked.
            var allChips = FieldAssistant.main.allChips.ToArray();
            var slotList = new List<Slot>();
            _countRocketComplict = 0;
            _waitForDelay = Utils.WaitFor(CanIRocket, 0.25f);
            var index = 0;
            foreach (var chip in allChips)            
            {
                
                if(chip != null)
                {
                    // Targets chips with the booster's id whose slot is not yet claimed by another
                    // rocket and has no block or honey.
                    if(chip.id == _cubeBooster.Id && chip.parentSlot != null && chip.parentSlot.slot != null && !chip.parentSlot.slot.waitRocket && chip.parentSlot.slot.GetBlock() == null && chip.parentSlot.slot.GetHoney() == null)
                    {
                        // Once CountDestroyChip slots are taken, every later chip is skipped, so
                        // at most that many slots are claimed.
                        if (index == _cubeBooster.CountDestroyChip)
                        {
                            continue;
                        }
                        var slt = chip.parentSlot.slot;
                        // Claiming the slot stops other rockets from targeting it.
                        slt.waitRocket = true;
                        slotList.Add(slt);
                        ++index;
                    }
                }
            }
            
            // After the level is complete no heads launch, so the counter stays 0 and CanIRocket
            // is already true.
            if (!SessionAssistant.logic.IsComplete)
            {
                AudioAssistant.Shot("RocketFly");
                // Launches one head per claimed slot, up to CountDestroyChip: asking for 4 with
                // only 2 targets launches 2 heads and sets the counter to 2.
                for (int i = _cubeBooster.CountDestroyChip, j = 0; j < i; j++)
                {
                    if (slotList.Count > 0 && slotList.Count > j)
                    {
                        var previewRocket = ContentAssistant.main.GetItem(isBigRocket ? "RocketHeadBig" : "RocketHead", transform.position);
                        // Tints the head with the colour of the booster's first handle.
                        previewRocket.GetComponent<ColoringRocket>().Coloring(_cubeBooster.handles[0].color);
                        previewRocket.transform.rotation = Quaternion.identity;
                        StartCoroutine(MoveTo(previewRocket.transform, slotList[j]));
                        ++_countRocketComplict;
                    }
                }
            }
            else
            {
                AudioAssistant.Shot("RocketCrush");
            }
            NextSlot = 0;
            
            yield return null;
        }
        
        private IEnumerator DestroyLine()
        {
            // For example, NextSlot 5 waits 0.3 + 0.05 = 0.35 seconds.
            yield return new WaitForSeconds(0.3f + (NextSlot * 0.01f));
            // A new event id lets shells and soil take another hit from this rocket.
            SessionAssistant.EventCount++;
            // Held for the whole run; both counters drop again at the end, after Destroy is
            // requested.
            SessionAssistant.main.animate++;
            SessionAssistant.main.matching++;

            var effectObject = ContentAssistant.main.GetItem(Constants.BombCrushEffects[0], transform.position);
            var effect = effectObject.GetComponent<ParticleEffectBase>();
            if(effect != null)
            {
                effect.KillObject();
            }
            // Hits its own slot with a near-match before the art is hidden.
            parentSlot.slot.ProcessMatchNear(id);
            ArtRootComponent.gameObject.SetActive(false);
            // InitRocket runs synchronously up to its final yield, so _waitForDelay is already set
            // when the next line waits on it.
            StartCoroutine(InitRocket());
            yield return _waitForDelay;
            NextSlot = 0;
            gameObject.GetComponent<CubeBooster>().DestroyChip();
            // Destroy takes effect at the end of the frame, so the counter decrements below still
            // run.
            Destroy(gameObject);
            SessionAssistant.main.animate--;
            SessionAssistant.main.matching--;
        }

        /// <summary>
        /// Turns the head every frame until it sits exactly on the target; only the z and w parts
        /// of the look rotation are kept.
        /// </summary>
        private IEnumerator LookRocketHeadAtTarget(Transform rocket, Slot slot)
        {
            var temp = Vector3.zero;
            while (rocket.position != slot.transform.position)
            {
                var targetRotation = Quaternion.LookRotation(slot.transform.position - rocket.position + Vector3.back,
                    rocket.TransformDirection(Vector3.back));
                rocket.rotation = new Quaternion(0, 0, targetRotation.z, targetRotation.w);

                yield return new WaitForEndOfFrame();
            }
        }

        /// <summary>
        /// The percentage is remaining distance over total distance, so 1 unit left of 4 gives
        /// 0.25. For each sprite set, the head is rescaled every frame until the percentage falls
        /// to that set's threshold, then switched to that skin.
        /// </summary>
        private IEnumerator SetStateEffects(RocketHeadAgent agent, Transform rocket, Vector3 position, float totalDistance)
        {
            var currentPercentage = Vector3.Distance(rocket.position, position) / totalDistance;
            var setsCount = agent.GetSpriteSetsCount();
            for (var i = 0; i < setsCount; i++)
            {
                while (currentPercentage > agent.GetPercentage(i))
                {
                    currentPercentage = Vector3.Distance(rocket.position, position) / totalDistance;
                    agent.SetScaleByPercentage(currentPercentage);
                    yield return null;
                }
                agent.SetSkinByNumber(i);
            }
        }
    }
}
