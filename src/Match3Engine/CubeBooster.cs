/*
 * Turns a chip into a swap-rocket booster. Awake tags the Chip and registers the component in the
 * field cache, and Initialize settles its colour id and tints the handles. DestroyChipRocket,
 * reached through DestroyChip, activates the SwapRocket and collects energy; after a delay it
 * collects the rocket itself and removes the chip. The matching property mirrors its flag onto the
 * Chip and keeps the session-wide matching counter balanced. TaskChipsDestroyRoutine picks rocket
 * destinations from slots that serve incomplete collect tasks, falling back to a random occupied
 * slot, then flies to the first one and explodes it on arrival.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Match3Engine {

    public class CubeBooster : ChipBehaviour {
        public int Id;

        public Sprite[] sprites;
        public Color[] colors;

        public Transform RocketStart;

        public int CountDestroyChip;

        public List<SpriteRenderer> handles;

        private string[] _chipsName;

        /// <summary>
        /// Event counter value at creation. DestroyChipRocket compares against it to refuse a
        /// destroy request that arrives in the same event.
        /// </summary>
        private int birth;

        private string[] _side;

        private Chip chip;

        private bool _matching;
        /// <summary>
        /// Changes apply only when the value actually flips, so each true adds exactly one to
        /// SessionAssistant.main.matching and each false removes one. Setting false in OnDestroy
        /// releases an increment that would otherwise stay counted.
        /// </summary>
        public bool matching {
            get { return _matching; }
            set {
                if(value == _matching) { return; }
                _matching = value;
                chip.matching = _matching;
                if(_matching) {
                    SessionAssistant.main.matching++;
                } else {
                    SessionAssistant.main.matching--;
                }
            }
        }

        private void Awake() {
            this.chip = this.GetComponent<Chip>();
            // Tags the chip as a swap rocket and forbids replacing it.
            chip.chipType = "SwapRocket";
            chip.lockReplace = true;

            this.birth  = SessionAssistant.EventCount;

            this._side = new string[] {"Left", "Top", "Bottom", "Right"};
            this._chipsName = new string[] { "ChipOrange", "ChipRed", "ChipBlue", "ChipYellow", "ChipPurple", "ChipGreen", "ChipTurquoise" };
            // Registering here and removing in OnDestroy keep GetCachedItems(typeof(CubeBooster))
            // limited to live boosters.
            FieldAssistant.main.CacheItem(this);
        }

        private void OnDestroy() {
            this.matching = false;
            FieldAssistant.main.RemoveCachedItem(this);
        }

        public void Initialize() {
            // A negative Id is replaced by a random fruit number from the level data. That picked
            // value still passes through the range check below.
            if (Id < 0) {
                var fruits = FieldAssistant.main.fieldData.fruits;
                this.Id = fruits[UnityEngine.Random.Range(0, fruits.Length)].num;
            }
            // Ids above 10 become Random.Range(0, 6), an integer from 0 to 5; for example, Id 12
            // becomes one of 0..5. The final Id indexes colors, so colors needs an entry at that
            // index.
            if (Id > 10) {
                this.Id = UnityEngine.Random.Range(0, 6);
            }
            chip.id = Id;

            foreach (var handle in handles) {
                handle.color = colors[Id];
            }
        }
        
        public override Chip GetChip() {
            return this.chip;
        }

        public void DestroyChip() {
            this.DestroyChipRocket();
        }

        public void DestroyChipRocket() {
            // A destroy requested in the event in which the booster was born is refused: the
            // chip's destroing flag is cleared and nothing else happens.
            if (birth == SessionAssistant.EventCount) {
                this.chip.destroing = false;
                return;
            }
            this.GetComponent<SwapRocket>().ActivateToRocket(true);
            
            chip.destroing      = true;
            chip.collapseToPowerup = false;
            // Raises the global matching counter for the whole 1.1 s sequence of DestrioyRocket,
            // which lowers it again at the end.
            matching = true;

            SessionAssistant.logic.CollectEnergyRocket(gameObject.name, 1, this);
            // The coroutine is started by its name string, so renaming DestrioyRocket without
            // updating this string stops the sequence from running.
            StartCoroutine("DestrioyRocket");
        }

        /// <summary>
        /// Waits 1 s, plays a crush sound, waits 0.1 s more, then hands the rocket to the collect
        /// logic as a SwapRocket prefab. Only after that does it drop the matching count and detach
        /// the chip.
        /// </summary>
        IEnumerator DestrioyRocket() {
            yield return new WaitForSeconds(1.0f);
            AudioAssistant.ShotForced(Constants.BombCrushSounds[1],0.1f);
            yield return new WaitForSeconds(0.1f);            
            SessionAssistant
                .logic
                .Collect(new CollectItemData() {
                             id          = 41,
                             item        = transform,
                             bornPos     = transform.position,
                             prefabName  = "SwapRocket"
                         });

            matching = false;
            chip.ParentRemove();
        }

        /// <summary>
        /// Only incomplete tasks contribute target slots.
        /// </summary>
        private void SetTargetList(ref Dictionary<int, List<Slot>> targetList, List<CollectingTask> collecting) {

            for (int i = 0; i < collecting.Count; i++) {
                if (!collecting[i].Complete) {
                    SetTargets(ref targetList, collecting[i].TargetId);
                }
            }
        }

        private void SetTargets(ref Dictionary<int, List<Slot>> targetsList, int targetId) {
            // Maps a task's target id to the slots a rocket could hit for it; unlisted types add
            // no entry. Dictionary.Add throws on a repeated key, so incomplete tasks are expected
            // to carry distinct target ids.
            switch ((Constants.ChipType)targetId)
            {
                case Constants.ChipType.PhotoPart:
                    targetsList.Add(targetId, this.GetPhotoPartSlots());
                    break;
                case Constants.ChipType.Cherry:
                case Constants.ChipType.Apple:
                case Constants.ChipType.Bilberry:
                case Constants.ChipType.Lemon:
                case Constants.ChipType.Grape:
                case Constants.ChipType.Raspberry:
                case Constants.ChipType.Nut:
                    targetsList.Add(targetId, this.GetColorSlots(targetId));
                    break;
                case Constants.ChipType.Grass:
                    targetsList.Add(targetId, this.GetGrasesSlot());
                    break;
                case Constants.ChipType.Ground:
                    targetsList.Add(targetId, this.GetGroundSlot());
                    break;
                case Constants.ChipType.Jam:
                    targetsList.Add(targetId, this.GetJamSlots());
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Takes the slot directly below each cached Juice chip, keeping it only when that slot
        /// exists and holds a chip.
        /// </summary>
        private List<Slot> GetJamSlots() {
	        List<Slot> slots = new List<Slot>();
            var data = FieldAssistant.main.GetCachedItems(typeof(Juice));
	        if (data != null && 0 < data.Count) {
		        for (int i = 0; i < data.Count; i++) {
			        Juice chip = (Juice)data[i];
			        Slot targetSlot = chip.GetChip().parentSlot.slot.bottomSlot;
			        if (targetSlot != null && targetSlot.GetChip()) {
				        slots.Add(targetSlot);
			        }
		        }
	        }
            return slots;
        }

        /// <summary>
        /// Gathers flowerbed slots with the wanted id, then every field slot whose chip has that
        /// id, skipping Firework and Empty chips.
        /// </summary>
        private List<Slot> GetColorSlots(int itemId) {
            var slots = new List<Slot>();
            var data = FieldAssistant.main.GetCachedItems(typeof(Flowerbed));
            if (data != null && 0 < data.Count) {
                for (int i = 0; i < data.Count; i++) {
                    var flowerbed = (Flowerbed)data[i];
                    if (flowerbed.id == itemId) {
                        slots.Add(flowerbed.slot);
                    }
                }
            }

            var _slots = FieldAssistant.main.allSlots;
            for (int i = 0; i < _slots.Count; i++) {
                if (_slots[i].GetChip() && _slots[i].GetChip().id == itemId && _slots[i].GetChip().chipType != "Firework" && _slots[i].GetChip().chipType != "Empty") {
                    slots.Add(_slots[i]);
                }
            }

            return slots;
        }

        private List<Slot> GetGrasesSlot() {
            var slots = new List<Slot>();

            var _slots = FieldAssistant.main.allSlots;
            for (int i = 0; i < _slots.Count; i++) {
                // Any slot carrying jelly counts, whether or not it holds a chip.
                if (_slots[i] && _slots[i].GetJelly() != null) {
                    slots.Add(_slots[i]);
                }
            }

            return slots;
        }

        private List<Slot> GetGroundSlot() {
            var slots = new List<Slot>();

            var grounds = FieldAssistant.main.allGrounds;
            for (int i = 0; i < grounds.Count; i++) {
                // Null grounds are skipped; each remaining one contributes its chip's parent slot.
                if (grounds[i]) {
                    slots.Add(grounds[i].chip.parentSlot.slot);
                }
            }
            
            return slots;
        }

        private List<Slot> GetPhotoPartSlots() {
            var slots = new List<Slot>();
            var data = FieldAssistant.main.GetCachedItems(typeof(Gnome));

            if (data != null && 0 < data.Count) {
                for (int i = 0; i < data.Count; i++)
                {
                    var gnome = (Gnome)data[i];
                    // Walks each gnome's rectangle with inclusive bounds, keeping jelly slots
                    // whose chip is not a Firework. For example, x 2..3 and y 0..1 checks four
                    // cells.
                    for (int j = gnome.startX; j <= gnome.endX; j++) {
                        for (int k = gnome.startY; k <= gnome.endY; k++) {
                            var jelly = FieldAssistant.main.GetJelly(j, k);
                            if(jelly && jelly.slot && jelly.slot.GetChip() && jelly.slot.GetChip().chipType != "Firework") {
                                slots.Add(jelly.slot);
                            }
                        }
                    }
                }
            }
            return slots;
        }

        private void SetRocketDestinationList(ref List<Slot> destList, Dictionary<int, List<Slot>> targetList, List<CollectingTask> collecting, int rocketAmount) {

            // First pass draws one random slot per task, in task order, and removes it from its
            // list so it cannot be drawn again.
            for (int i = 0; i < collecting.Count; i++) {
                var targetId = collecting[i].TargetId;
                if(targetList.ContainsKey(targetId)) {
                    var list = targetList[targetId];
                    if (list.Count > 0) {
                        var rndIndex = UnityEngine.Random.Range(0, list.Count);
                        destList.Add(list[rndIndex]);
                        list.RemoveAt(rndIndex);
                    }
                }
            }
            // Fills the remaining rockets from the pooled leftovers of all lists. For example, 3
            // rockets and 2 tasks give 2 first-pass picks and then 1 pooled slot; first-pass picks
            // are already gone from their own lists.
            if(destList.Count < rocketAmount) {
                var rem = rocketAmount - destList.Count;
                var allTargets = GetRandomTable(targetList);
                while(0 < rem && 0 < allTargets.Count) {
                    var rndIndex = UnityEngine.Random.Range(0, allTargets.Count);
                    destList.Add(allTargets[rndIndex]);
                    allTargets.RemoveAt(rndIndex);
                    rem--;
                }
            }
        }

        /// <summary>
        /// Concatenates every non-empty list into a new list and leaves the source lists as they
        /// are.
        /// </summary>
        private List<Slot> GetRandomTable(Dictionary<int, List<Slot>> table) {
            var result = new List<Slot>();
            foreach(var item in table) {
                if(0 < item.Value.Count) {
                    result.AddRange(item.Value);
                }
            }
            return result;
        }

        /// <summary>
        /// Обработка ракет, все данные будут высчитаны в начале
        /// </summary>
        /// <param name="rocketCount">Кол-во ракет разрушения</param>
        protected IEnumerator TaskChipsDestroyRoutine(int rocketCount) {
            var rocketDestList = new List<Slot>();
            var targetList = new Dictionary<int, List<Slot>>();
            // The as-cast yields null for any other logic type, and then no task targets are
            // computed.
            var collectLogic = SessionAssistant.logic as CollectLevelLogic;
            if(collectLogic && collectLogic.TaskList.Count > 0) {
                SetTargetList(ref targetList, collectLogic.TaskList);
                SetRocketDestinationList(ref rocketDestList, targetList, collectLogic.TaskList, rocketCount);
            }
            // Adds one random slot holding a chip or block that was not already chosen.
            if (rocketDestList.Count < rocketCount) {
                var rem = rocketCount - rocketDestList.Count;
                rocketDestList.Add(FieldAssistant.main.GetRandomSlot(x => (x.GetChip() || x.GetBlock()) && !rocketDestList.Contains(x), x => true));
            }
            float animDuration = 0.1f;
            var anim = this.GetComponent<Animation>();
            anim.Play("Scissors");
           // Only the first destination is used. FlyTo's returned duration times both that slot's
           // ProcessExplode and the crush sound, which plays 0.1 s before arrival.
           animDuration = GetComponent<Match3Engine.FlyAnimation>().FlyTo(rocketDestList[0].transform.position, Vector3.one, 1.0f);
            InvokeHelper.Invoke(rocketDestList[0].ProcessExplode, animDuration);
            AudioAssistant.ShotForced(Constants.BombCrushSounds[0], animDuration-0.1f);
            yield return new WaitForSeconds(animDuration);

        }
    }
}
