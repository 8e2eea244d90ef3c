/*
 * Runs a bomb's explosion from offset maps centred on the bomb chip's slot. DoExplosionStress
 * pushes eligible chips with a distance-scaled impulse and schedules ProcessExplode on every
 * existing mapped slot, and DoExplosionImpulse shakes chips in the optional second map. Do then
 * collects the bomb as a FlyEnergy item plus its Energy and waits for the longest push. Push
 * strength and impulse delays both come from the bomb's Radius.
 */
using System.Collections;
using UnityEngine;

namespace Match3Engine.Explosions {
    public class MapExplosion : IExplosion {
        private readonly int[,] _explosionMap;
        private readonly int[,] _impulseMap;

        /// <summary>
        /// When true, DoExplosionStress also skips the push for chips that isTaskChip accepts.
        /// </summary>
        private bool isActiv;

        public MapExplosion(int[,] explosionMap, int[,] impulseMap) {
            this._explosionMap = explosionMap;
            this._impulseMap = impulseMap;
        }

        public virtual IEnumerator Do(Bomb context) {
            var explosionMaxDelay = this.DoExplosionStress(context);
            DoExplosionImpulse(context);

	        SessionAssistant
		        .logic
		        .Collect(new CollectItemData() {
							 id				= context.GetChip().id,
							 item			= context.transform,
							 bornPos		= context.transform.position,
							 prefabName		= "FlyEnergy",
						 });
            
            SessionAssistant.logic.CollectEnergy(context.Energy, context);

            yield return new WaitForSeconds(explosionMaxDelay);

        }

        private float DoExplosionStress(Bomb context) {

            Chip chip = context.GetChip();

            int x = chip.parentSlot.slot.x;
            int y = chip.parentSlot.slot.y;

            float maxDelay = 0f;
            float minDelay = 0f;

            for (var i = 0; i < this._explosionMap.GetLength(0); i++) {
                var slot = FieldAssistant.main.GetSlot(x + this._explosionMap[i, 0], y + this._explosionMap[i, 1]);

                if (slot != null) {

                    if (isActiv) {
                        // Collapsing or inactive chips get no push, but ProcessExplode is still
                        // scheduled for their slot. Because && stops at the first false,
                        // isTaskChip runs only for chips passing the earlier checks.
                        if (slot.GetChip() && !slot.GetChip().collapseToPowerup && !isTaskChip(slot) && slot.GetChip().gameObject.activeSelf) {
                            var v = slot.transform.position - context.GetChip().parentSlot.slot.transform.position;
                            var direction = v.normalized;
                            var delta = v.magnitude;
                            // Strength is (Radius + 1) / (distance + 0.05). Radius 1 at distance 1
                            // gives 2 / 1.05 ≈ 1.9, and for that radius the 0.05 threshold is
                            // reached only at distance 39.95 or more.
                            var power = (context.Radius + 1) / (delta + 0.05f);
                            if (0.05f < power) {
                                // Chips with explosionStressEnable off still explode but get no
                                // push and do not update the delays.
                                if (slot.GetChip().explosionStressEnable) {
                                    minDelay = AnimationAssistant.main.AnimateImpulse(slot.GetChip().transform, direction, power, 0.2f);
                                    maxDelay = maxDelay < minDelay ? minDelay : maxDelay;
                                }
                            } else {
                                minDelay = 0;
                            }
                        }
                    } else {
                        if (slot.GetChip() && !slot.GetChip().collapseToPowerup && slot.GetChip().gameObject.activeSelf) {
                            var v = slot.transform.position - context.GetChip().parentSlot.slot.transform.position;
                            var direction = v.normalized;
                            var delta = v.magnitude;
                            var power = (context.Radius + 1) / (delta + 0.05f);
                            if (0.05f < power) {
                                if (slot.GetChip().explosionStressEnable) {
                                    minDelay = AnimationAssistant.main.AnimateImpulse(slot.GetChip().transform, direction, power, 0.2f);
                                    maxDelay = maxDelay < minDelay ? minDelay : maxDelay;
                                }
                            } else {
                                minDelay = 0;
                            }
                        }
                    }
                    InvokeHelper.Invoke(slot.ProcessExplode, minDelay);
                }
            }
            return maxDelay;
        }

        /// <summary>
        /// Not a pure test: it calls SessionAssistant.logic.Collect with the chip's data and
        /// returns that call's result, so true means Collect already accepted the chip.
        /// </summary>
        private bool isTaskChip(Slot slot) {
            Chip chip = slot.GetChip();
            if (chip) {
                var item = new CollectItemData() {
                    id                          = chip.id,
                    item                        = chip.transform,
                    bornPos                     = chip.transform.position,
                    upScale                     = 1.2f,
                    idSign                      = (int) chip.signType,
                    waitStartAnimationDuration  = 1f,
                    hasCustomAnimation          = true,
                    startAnimationTrigger       = "click",
                    isCustomEndScale            = true,
                    endScaleFactor              = 1.15f,
                };
                if (SessionAssistant.logic.Collect(item)) {
                    return true;
                }
            }
            return false;
        }

        private void DoExplosionImpulse(Bomb context) {
            if (_impulseMap == null) return;

            Chip chip = context.GetChip();

            int x = chip.parentSlot.slot.x;
            int y = chip.parentSlot.slot.y;

            for (var i = 0; i < this._impulseMap.GetLength(0); i++) {
                var slot = FieldAssistant.main.GetSlot(x + this._impulseMap[i, 0], y + this._impulseMap[i, 1]);

                if (slot != null && slot.GetChip() && slot.GetChip().explosionStressEnable) {
                    var v = slot.transform.position - context.transform.position;
                    var direction = v.normalized;
                    var delta = v.magnitude;
                    // Distance 2 with Radius 1 gives 2 / 2 × 0.5 = 0.5 s. This distance is
                    // measured from the bomb's own transform.
                    var delay = delta / (context.Radius + 1) * 0.5f;
                    AnimationAssistant.main.AnimateImpulseLoop(slot.GetChip().transform, direction, delay, 0.2f );
                }
            }
        }
    }
}
