/*
 * Makes its Chip a fixed placeholder of type "Empty". Awake locks swapping, destroying, matching,
 * gravity and replacing, and registers the component in the field cache until OnDestroy removes
 * it.
 */
using UnityEngine;

namespace Match3Engine
{
    public class Empty : ChipBehaviour {

        private Chip chip;

        private void Awake() {
            this.chip = GetComponent<Chip>();
            this.chip.chipType = "Empty";
            this.chip.lockSwap = true;
            this.chip.lockDestroy = true;
            this.chip.lockMatch = true;
            this.chip.lockGravity = true;
            this.chip.lockReplace = true;

            FieldAssistant.main.CacheItem(this);
        }

        private void OnDestroy() {
            FieldAssistant.main.RemoveCachedItem(this);
        }

        public override Chip GetChip() {
            return this.chip;
        }
    }
}
