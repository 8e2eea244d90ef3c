/*
 * Runs booster and power-up combination effects on the match-3 field as coroutines hosted by a
 * single MonoSingleton instance. Static entry points check that the instance exists and then start
 * a routine on it: mixing two equal power-ups, converting random chips into a given chip id for
 * wells, or applying the hammer to a slot. The conversion and rainbow routines raise
 * SessionAssistant counters while their effects play and lower them at the end. Combinations and
 * hammer hits increment EventCount. A cooldown table, keyed by booster type and holding real-time
 * end stamps, refuses further hammer requests for 1.4 seconds after one starts.
 */
using System;
using Core.InputModule.Handlers;
using DG.Tweening;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Match3Engine
{
    public class BoostManager : MonoSingleton<BoostManager>
    {
        //visual
        public Color ConvertChipLightColor;
        
        // Internal
        private Dictionary<BoosterType, float> _coolDownList;

        // ----------------------------------------------------------------------
        protected override void Init()
        {
            base.Init();
            
            _coolDownList = new Dictionary<BoosterType, float>();
        }

        #region Static public methods

        /// <summary>
        /// Returns true when the pair was handled as a combination. Both chips must carry the same
        /// power-up type, and only Rainbow and Bomb produce an effect. Any other equal type returns
        /// false after the HUD call below has already run.
        /// </summary>
        public static bool MixPowerups(Chip a, Chip b)
        {
            if (Instance == null)
            {
                return false;
            }

            if (a.powerup != b.powerup)
            {
                return false;
            }

            HUDController.PlayRacoonBomb();
            if (a.powerup == Chip.PowerupType.Rainbow)
            {
                Instance.StartCoroutine(Instance.RainbowMixExposionRoutine(a, b));
                return true;
            }

            if (a.powerup == Chip.PowerupType.Bomb)
            {
                Bomb firstBomb = a.GetComponent<Bomb>();
                Bomb secondBomb = b.GetComponent<Bomb>();

                LevelLogic logic = SessionAssistant.logic;
                // Chip b is collected as a flying energy item before its slot is reused.
                logic.Collect(new CollectItemData()
                {
                    id = b.id,
                    item = b.transform,
                    bornPos = b.transform.position,
                    prefabName = "FlyEnergy",
                });
                
                if (secondBomb == null)
                {
                    logic.CollectEnergy(firstBomb.Energy, secondBomb);
                }
                else
                {
                    logic.CollectEnergy(secondBomb.Energy, secondBomb);
                }

                // Grid offset between the two bombs; for slots (2,5) and (3,5), dx is 1 and dy is
                // 0. Together with both radii, it selects the explosion from Constants.
                int dx = Mathf.Abs(a.parentSlot.slot.x - b.parentSlot.slot.x);
                int dy = Mathf.Abs(a.parentSlot.slot.y - b.parentSlot.slot.y);
                bool sameRadius = firstBomb.Radius == secondBomb.Radius;
                
                // Chip a is placed in b's slot and b is hidden. The chosen explosion is then
                // attached to a's bomb before a is destroyed.
                b.parentSlot.SetChip(a);
                b.HideChip();
                
                Match3Engine.Explosions.IExplosion explosion = Constants.GetExplosion(firstBomb.Radius, secondBomb.Radius, dx, dy);
                firstBomb.SetExplosion(explosion);

                SessionAssistant.EventCount++;
                a.DestroyChip();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Does nothing when there is no instance; otherwise the conversion runs as a coroutine and
        /// this call returns at once.
        /// </summary>
        public static void ApplyChipConvertWell(Transform[] pos, int centerX, int centerY, int chipId, int pointsCount)
        {
            if (Instance != null)
            {
                Instance.StartCoroutine(Instance.ChipConvertRoutineWell(pos, centerX, centerY, chipId, pointsCount));
            }
        }

        /// <summary>
        /// The hammer starts only if the instance exists, the hammer is not cooling down and
        /// HammeredSlot accepts the slot. In any other case the call does nothing and the callback
        /// is not invoked.
        /// </summary>
        public static void ApplyHammerBoost(Slot slot, UnityEngine.Events.UnityAction callback) {
            if (Instance != null && !Instance.CoolDown(BoosterType.Hammer) && Instance.HammeredSlot(slot)) {
                Instance.StartCoroutine(Instance.ApplyHammerBoosterRoutine(slot, callback));
            }
        }
        #endregion

        #region Routines

        /// <summary>
        /// True when the level logic does not treat the chip's id as a collection item.
        /// </summary>
        private bool NonCollectionItem(Chip chip) {
            return !SessionAssistant.logic.CollectionItem(chip.id);
        }

        /// <summary>
        /// Picks up to pointsCount random slots whose chip is replaceable and does not share an id
        /// with any Well on the field. A new chip of chipId flies from each spawn transform in pos
        /// to one of those slots, then replaces the old chip there.
        /// </summary>
        protected IEnumerator ChipConvertRoutineWell(Transform[] pos, int centerX, int centerY, int chipId, int pointsCount)
        {
            Slot center = FieldAssistant.main.GetSlot(centerX, centerY);
            // An invalid center ends the routine before any counter or chip is changed.
            if (center == null)
            {
                yield break;
            }

            Dictionary<Slot, Chip> usedSlots = new Dictionary<Slot, Chip>();
            List<GameObject> particles = new List<GameObject>();
            List<int> ids = new List<int>();
            // Collects the distinct ids of all cached wells, so chips with those ids are excluded
            // from conversion.
            List<MonoBehaviour> wells = FieldAssistant.main.GetCachedItems(typeof(Well));
            foreach (Well well in wells) {
                if (!ids.Contains(well.id)) {
                    ids.Add(well.id);
                }
            }
            
            // i advances only when a slot is accepted. The loop ends as soon as GetRandomSlot
            // finds no match, so fewer than pointsCount slots may be converted.
            for (int i = 0; i < pointsCount;)
            {
                Slot pickedSlot = FieldAssistant.main.GetRandomSlot(
                    (Slot s)=>{ return !usedSlots.ContainsKey(s) && s.GetChip() && ids.IndexOf(s.GetChip().id) == -1; },
                    (Slot s)=>{ return SessionAssistant.CanReplaceChip(s);});

                if (pickedSlot != null)
                {
                    Chip chip = pickedSlot.GetChip();
                    if (chip)
                    {
                        // The value stays null until a new chip is created for the slot below. The
                        // key also excludes the slot from later picks.
                        usedSlots.Add(pickedSlot, null);
                        i++;
                    }
                }
                else
                {
                    break;
                }
            }

            // Raised for the whole conversion and lowered after the final wait.
            SessionAssistant.main.matching++;
            int counter = 0;
            List<Slot> keys = new List<Slot>(usedSlots.Keys);
            
            Debug.Log(pos.Length);
            
            // Spawn transforms are matched to slots in the key list's order, and the counter stops
            // creating chips once pos is used up.
            foreach (var slot in keys)
            {
                if (counter < pos.Length)
                {
                    Debug.Log(pos[counter].position);
                    usedSlots[slot] = FieldAssistant.main.GetNewSimpleChip(slot.x, slot.y, pos[counter].position, chipId, 0, 0, true);
                    SpriteRenderer sr = usedSlots[slot].GetComponentInChildren<SpriteRenderer>();
                    // Raised by 50 so the flying chip draws above the board, then lowered again
                    // once the chip is set into its slot.
                    sr.sortingOrder += 50;
                    GameObject part = ContentAssistant.main.GetItem("FlyParticle");
                    part.transform.SetParent(usedSlots[slot].transform, false);
                    particles.Add(part);
                    
                    counter++;
                }
            }

            float maxDuration = 0;
            // Base flight speed 8, scaled by the animation settings coefficient.
            float speed = 8 * AnimationAssistant.main.AnimationSettings.Coefficient_SpeedChipConvertRoutineWell;
            foreach (KeyValuePair<Slot, Chip> pair in usedSlots)
            {
                float duration = AnimationAssistant.main.CollectElemFlyTo(pair.Value.transform, pair.Key.transform.position,
                    Utils.Rotate2DVec(Vector3.up * 0.5f, UnityEngine.Random.Range(0, 360)), 0.00001f, 0.5f, 0.9f, 0.7f, false, speed);
                if (maxDuration < duration)
                {
                    maxDuration = duration;
                }
            }

            // Waits for the longest flight minus 0.2 s, so the old chips start fading while the
            // last new chips land. A longest flight of 1.0 s waits 0.8 s.
            yield return new WaitForSeconds(maxDuration - 0.2f);
            
            foreach (KeyValuePair<Slot, Chip> pair in usedSlots)
            {
                if (pair.Key.GetChip())
                {
                    // Fades the old chip to transparent over 0.4 s. The 0.3 s wait below swaps the
                    // chips before the fade fully ends.
                    pair.Key.GetChip().GetComponentInChildren<SpriteRenderer>()
                        .DOColor(Color.clear, 0.4F);
                }
            }

            yield return new WaitForSeconds(0.3f);
            
            foreach (var particle in particles)
            {
                Destroy(particle.gameObject);
            }
            
            foreach (KeyValuePair<Slot, Chip> pair in usedSlots)
            {
                // Hides the old chip, then installs the new chip in the slot and restores its
                // sorting order.
                if (pair.Key.GetChip())
                {
                    pair.Key.GetChip().HideChip();
                }
                pair.Key.SetChip(pair.Value);
                SpriteRenderer sr = pair.Value.GetComponentInChildren<SpriteRenderer>();
                sr.sortingOrder -= 50;
            }

            yield return new WaitForSeconds(0.5f);
            SessionAssistant.main.matching--;
        }

        /// <summary>
        /// Combines two rainbows. Every field slot explodes in order of distance from the midpoint
        /// of the two chips, spread over several frames. Then two items of id 25 are collected and
        /// both chips are destroyed.
        /// </summary>
        protected IEnumerator RainbowMixExposionRoutine(Chip a, Chip b)
        {
            Slot slotA = a.parentSlot.slot;
            Slot slotB = b.parentSlot.slot;
            // Integer division: chips at (2,3) and (3,3) give center (2,3), while (2,3) and (4,3)
            // give (3,3).
            Vector2 center = new Vector2((slotA.x + slotB.x) / 2, (slotA.y + slotB.y) / 2);

            List<Slot> slots = new List<Slot>(FieldAssistant.main.allSlots);
            // Orders slots nearest-first by squared distance to the center. For center (3,3), slot
            // (3,4) at distance 1 sorts before (5,3) at distance 4.
            slots.Sort((Slot sA, Slot sB) => 
            {
                return (int)(
                    Mathf.Pow(sA.x - center.x, 2) + Mathf.Pow(sA.y - center.y, 2) -
                    Mathf.Pow(sB.x - center.x, 2) - Mathf.Pow(sB.y - center.y, 2));
            });

            SessionAssistant.EventCount++;
            // Both counters stay raised for the whole combination and are lowered after the final
            // wait.
            SessionAssistant.main.animate++;
            SessionAssistant.main.matching++;
            AudioAssistant.Shot("rainbowCrushx2");
            GameObject go = ContentAssistant.main.GetItem("Rainbow_Boom", slotB.transform.position);
            ParticleEffectBase effectA = go.GetComponent<ParticleEffectBase>();                    
            if (effectA != null)
            {
                effectA.KillObject();
            }
            // The two rainbow slots are matched first, before the field-wide explosion pass.
            slotA.ProcessMatch(false, true, false);
            slotB.ProcessMatch(false, true, false);

            int count = 0;
            for (int i = 0; i < slots.Count; i++)
            {
                slots[i].ProcessExplode();
                // Yields one frame after every 11 explosions, so a large board is exploded over
                // several frames instead of in one.
                if (++count > 10)
                {
                    count = 0;
                    yield return 0;
                }
            }

            // Two identical collections of id 25 are registered, both born at a's position with
            // b's transform as the item.
            SessionAssistant.logic.Collect(new CollectItemData() { id = 25, bornPos = a.transform.position,item = b.transform , simple =  true });
            SessionAssistant.logic.Collect(new CollectItemData() { id = 25, bornPos = a.transform.position, item = b.transform , simple =  true });
            Destroy(a.gameObject);
            Destroy(b.gameObject);

            yield return new WaitForSeconds(0.3f);

            SessionAssistant.main.animate--;
            SessionAssistant.main.matching--;
        }

        #endregion

        /// <summary>
        /// Answers whether MixPowerups should be called for the pair, without changing anything.
        /// Two rainbows always qualify. Two bombs qualify only when neither radius exceeds 3 and
        /// both chips sit in a slot.
        /// </summary>
        public static bool CanMixPowerups(Chip a, Chip b) {
            if (Instance == null) {
                return false;
            }
            
            if (a.powerup == b.powerup) {
                if (a.powerup == Chip.PowerupType.Rainbow) {
                    return true;
                }
                if (a.powerup == Chip.PowerupType.Bomb) {
                    Bomb firstBomb = a.GetComponent<Bomb>();
                    Bomb secondBomb = b.GetComponent<Bomb>();

                    if (firstBomb.Radius > 3 || secondBomb.Radius > 3) {
                        return false;
                    }

                    if (firstBomb.GetChip().parentSlot == null || secondBomb.GetChip().parentSlot == null)
                    {
                        return false;
                    }
                    
                    if (firstBomb.Radius == secondBomb.Radius)
                    {
                        return true;
                    }
                    
                    int min = Mathf.Min(firstBomb.Radius, secondBomb.Radius);
                    int max = Mathf.Max(firstBomb.Radius, secondBomb.Radius);
                    
                    // Lists every unequal pair with both radii in 0..3. Radii 3 and 1 give max 3
                    // and min 1 and pass, while a negative radius fails here.
                    if (max == 1 && min == 0 || max == 2 && min == 0 || max == 2 && min == 1 || max == 3 && min == 0 ||
                        max == 3 && min == 1 || max == 3 && min == 2) {
                        return true;
                    }
                }
            }

            return false;
        }

        //routines
        private IEnumerator ApplyHammerBoosterRoutine(Slot slot, UnityEngine.Events.UnityAction callback) {
            // The 1.4 s cooldown is set first, before any wait. Hammer requests during the roughly
            // 0.8 s of effects before the hit are therefore rejected by ApplyHammerBoost.
            SetCoolDown(BoosterType.Hammer, 1.4f);
            // The magnifier visual appears at once. The crush effect follows 0.4 s later, and the
            // hit lands after another 0.4 s.
            GameObject ham = ContentAssistant.main.GetItem("Magnifier", slot.transform.position);
            AudioAssistant.Shot("MagnifierSound");
            yield return new WaitForSeconds(0.4f);
            GameObject o = ContentAssistant.main.GetItem("MagnifierCrush", slot.transform.position);
            ParticleEffectBase effectA = o.GetComponent<ParticleEffectBase>();                    
            if (effectA != null) {
                effectA.KillObject();
            }
            yield return new WaitForSeconds(0.4f);
            SessionAssistant.EventCount++;
            // When its slot is not locked, a rainbow chip hit by the hammer fires for the most
            // common color instead of being processed as an ordinary hit.
            if (slot.GetChip() && slot.GetChip().powerup == Chip.PowerupType.Rainbow) {
                if (!SessionAssistant.IsSlotLocked(slot)) {
                    int[] colors = new int[7];

                    foreach (Chip chip in FieldAssistant.main.allChips) {
                        // Only ids 0 to 6 count as colors. Larger ids are skipped, so the
                        // seven-slot array is never overrun.
                        if (chip.id < 7) {
                            colors[chip.id]++;
                        }
                    }

                    int topColorId = 0;
                    int topColorCount = 0;

                    for (int i = 0; i < colors.Length; i++) {
                        // The strict comparison keeps the lowest id on ties, so counts
                        // [3,5,5,0,...] pick id 1. With no colored chips, the result stays 0.
                        if (colors[i] > topColorCount) {
                            topColorCount = colors[i];
                            topColorId = i;
                        }
                    }

                    slot.GetChip().GetComponent<Rainbow>().ActivateForChips(topColorId);

                    // The booster is deselected only when UseBooster returns true.
                    if (MonoSingleton<GameController>.Instance.UseBooster(BoosterType.Hammer)) {
                        MonoSingleton<GameController>.Instance.DeselectBooster(BoosterType.Hammer);
                    }

                    callback?.Invoke();
                } else if (slot.ProcessBooster(BoosterType.Hammer)) {
                    if (MonoSingleton<GameController>.Instance.UseBooster(BoosterType.Hammer)) {
                        MonoSingleton<GameController>.Instance.DeselectBooster(BoosterType.Hammer);
                    }

                    callback?.Invoke();
                } else {
                    // When the rainbow's slot is locked and the booster cannot process it, the
                    // hammer is deselected without being spent.
                    MonoSingleton<GameController>.Instance.DeselectBooster(BoosterType.Hammer);
                }
            } else if (slot.ProcessBooster(BoosterType.Hammer)) {
                if (MonoSingleton<GameController>.Instance.UseBooster(BoosterType.Hammer)) {
                    MonoSingleton<GameController>.Instance.DeselectBooster(BoosterType.Hammer);
                }

                callback?.Invoke();
            }

            // Runs after every branch: refreshes the booster buttons and puts input back on the
            // default handler.
            HUDController.RefreshBoosterButtons();
            ControlAssistant.main.SetVisitor(DefaultHandlerVisitor.GetInstance());

            // The crush effect is hidden rather than destroyed. The magnifier object is destroyed
            // 0.4 s later.
            if (o) {
                o.SetActive(false);
            }
            yield return new WaitForSeconds(0.4f);
            Destroy(ham.gameObject);
        }

        //logic
        private void SetCoolDown(BoosterType booster, float coolDownSec) {
            // Real time is used, so the cooldown ignores Time.timeScale. Set at 10.0 s with 1.4 s,
            // it ends at 11.4 s.
            float timeEnd = Time.realtimeSinceStartup + coolDownSec;
            if (_coolDownList.ContainsKey(booster)) {
                _coolDownList[booster] = timeEnd;
            } else {
                _coolDownList.Add(booster, timeEnd);
            }
        }

        /// <summary>
        /// True while the current real time has not passed the stored end; a booster that was never
        /// set is never cooling down. A request at 11.0 s with an end of 11.4 s is blocked.
        /// </summary>
        private bool CoolDown(BoosterType booster) {
            return _coolDownList.ContainsKey(booster) && Time.realtimeSinceStartup <= _coolDownList[booster];
        }

        /// <summary>
        /// Rejects slots the hammer must not hit: any slot with an obstacle, a transporter slot
        /// without a real chip, an unlocked Juice chip, a ColorBottle or Lawnmower block, or a
        /// ColoredItem chip. Every other slot is accepted.
        /// </summary>
        private bool HammeredSlot(Slot slot) {
            Chip chip = slot.GetChip();
            if (slot.GetObstacle()) {
                return false;
            }
            if (slot.GetTransporter() && (chip == null || chip.chipType == "Empty")) {
                return false;
            }

            if (chip && chip.chipType == "Juice" && !SessionAssistant.IsSlotLocked(slot)) {
                return false;
            }

            if (slot.GetBlock() is ColorBottle || slot.GetBlock() is Lawnmower || slot.GetChip() is ColoredItem) {
                return false;
            }

            return true;
        }
    }
}
