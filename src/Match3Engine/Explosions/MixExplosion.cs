/*
 * Explodes every existing slot in an offset map around the bomb chip's slot at once, with no push
 * animation. It then collects the bomb as FlyEnergy plus its Energy.
 */
using System.Collections;
using UnityEngine;

namespace Match3Engine.Explosions {
    public class MixExplosion : IExplosion {
        private readonly int[,] _explosionMap;

        public MixExplosion(int[,] explosionMap) {
            this._explosionMap = explosionMap;
        }

        public virtual IEnumerator Do(Bomb context) {
            this.DoExplosionStress(context);

	        SessionAssistant
		        .logic
		        .Collect(new CollectItemData() {
							 id				= context.GetChip().id,
							 item			= context.transform,
							 bornPos		= context.transform.position,
							 prefabName		= "FlyEnergy",
						 });
            
            SessionAssistant.logic.CollectEnergy(context.Energy, context);

            // Yielding null suspends for one frame, since there is no animation delay to wait for.
            yield return (null);
        }

        private void DoExplosionStress(Bomb context) {

            Chip chip = context.GetChip();

            int x = chip.parentSlot.slot.x;
            int y = chip.parentSlot.slot.y;

            var field = FieldAssistant.main;
            for (var i = 0; i < this._explosionMap.GetLength(0); i++) {
                var slot = field.GetSlot(x + this._explosionMap[i, 0], y + this._explosionMap[i, 1]);

                if (slot != null) {
                    // Offsets outside the field return null slots, which are skipped.
                    slot.ProcessExplode();
                }
            }
        }
    }
}
