/*
 * Blasts the slots listed in an offset map around a centre slot. Each mapped slot with a chip gets
 * a distance-scaled push, and every existing mapped slot gets ProcessExplode after that delay. An
 * optional second map only shakes chips. Do finishes after the longest push.
 */
using System.Collections;
using UnityEngine;

namespace Match3Engine.Explosions {
    public class CrossExplosion {
        private readonly int[,] _explosionMap;
        private readonly int[,] _impulseMap;
        private readonly float _force;
        private readonly float _duration;

        public CrossExplosion(int[,] explosionMap, int[,] impulseMap, float force, float duration) {
            _explosionMap = explosionMap;
            _impulseMap = impulseMap;
            _force = force;
            _duration = duration;
        }

        public IEnumerator Do(Slot explosionSlot) {
            float explosionMaxDelay = this.DoExplosionStress(explosionSlot);
            if (_impulseMap != null) {
                this.DoExplosionImpulse(explosionSlot);
            }
            yield return new WaitForSeconds(explosionMaxDelay);
        }

        private float DoExplosionStress(Slot centerSlot) {
            var maxDelay = 0f;
            var minDelay = 0f;
            for (int i = 0; i < _explosionMap.GetLength(0); i++) {
                // Map rows are (dx, dy) offsets from the centre. GetSlot returns null outside the
                // field, and those rows are skipped.
                var slot = FieldAssistant.main.GetSlot(centerSlot.x + _explosionMap[i, 0], centerSlot.y + _explosionMap[i, 1]);
                if (slot != null) {
                    if (slot.GetChip()) {
                        var v = slot.transform.position - centerSlot.transform.position;
                        var direction = v.normalized;
                        var delta = v.magnitude;
                        // Force 1 at distance 1 gives 1 / 1.05 ≈ 0.95. The added 0.05 keeps the
                        // centre slot, at distance 0, finite at 20 × force.
                        var power = _force / (delta + 0.05f);
                        if (0.05f < power) {
	                        minDelay = AnimationAssistant.main.AnimateImpulse(slot.GetChip().transform, direction, power, _duration);
                            maxDelay = maxDelay < minDelay ? minDelay : maxDelay;
                        } else {
                            minDelay = 0;
                        }
                    }
                    InvokeHelper.Invoke(slot.ProcessExplode, minDelay);
                }
            }
            return maxDelay;
        }

        private void DoExplosionImpulse(Slot explosionSlot) {
            for (int i = 0; i < _impulseMap.GetLength(0); i++) {
                var slot = FieldAssistant.main.GetSlot(explosionSlot.x + _impulseMap[i, 0], explosionSlot.y + _impulseMap[i, 1]);
                if (slot != null && slot.GetChip()) {
                    var v = slot.transform.position - explosionSlot.transform.position;
                    var direction = v.normalized;
                    var delta = v.magnitude;
                    // Farther chips start later: distance 3 with force 2 gives 3 / 2 × 0.5 = 0.75
                    // s.
                    var delay = delta / _force * 0.5f;
	                AnimationAssistant.main.AnimateImpulseLoop(slot.GetChip().transform, direction, delay, _duration);
                }
            }
        }
    }
}
