/*
 * A chip that, when destroyed, fires rockets at slots that serve unfinished collect tasks.
 * DestroyChipFunction holds the session through the matching property, plays the destroy
 * animation, effect and sound, and reports the firework as collected. It then runs
 * TaskChipsDestroyRoutine with three rockets. That routine builds a candidate slot list for each
 * incomplete task and takes one random slot per task. It fills any remaining rockets first from
 * the pooled leftovers, then from random occupied slots, and schedules each slot's explosion for
 * when its rocket lands.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Match3Engine
{
    public class Firework : ChipBehaviour
    {
        /// <summary>
        /// Copied into chip.id by Initialize and used as the sprite index.
        /// </summary>
        public int Id;
        public SpriteRenderer Sr;
        public Sprite[] sprites;
        public Transform RocketStart;

        Chip chip;

        bool _matching;
        /// <summary>
        /// Keeps chip.matching and the shared session matching counter in step. The early return
        /// means each real change moves the counter exactly once, so repeated false assignments, as
        /// in OnDestroy, do nothing.
        /// </summary>
        public bool matching
        {
            get
            {
                return _matching;
            }
            set
            {
                if (value == _matching) return;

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
            if (!Sr)
                Sr = GetComponentInChildren<SpriteRenderer>();

            chip = GetComponent<Chip>();

            // GetColorSlots and GetPhotoPartSlots skip chips of this type, so rockets never target
            // a firework.
            chip.chipType = "Firework";
            chip.lockReplace = true;

            FieldAssistant.main.CacheItem(this);
        }

        void OnDestroy()
        {
            matching = false;
            FieldAssistant.main.RemoveCachedItem(this);
        }

        public void Initialize()
        {
            chip.id = Id;

            // An Id past the end of sprites leaves the current sprite unchanged.
            if (Id < sprites.Length)
                Sr.sprite = sprites[Id];
        }

        public override Chip GetChip()
        {
            return chip;
        }

        IEnumerator DestroyChipFunction()
        {
            // A destroy-locked firework only clears its destroing flag and stays on the board.
            if (chip.lockDestroy)
            {
                chip.destroing = false;
                yield break;
            }

            chip.collapseToPowerup = false;

            // Blocking task
            matching = true;

            // Playing destroy chip animation
            var anim = GetComponent<Animation>();
            chip.animations.PlayDestroyAnimation(anim);

            // Play crash effect
            var o = ContentAssistant.main.GetItem("BombCorn_Boom", transform.position);

            var effectA = o.GetComponent<ParticleEffectBase>();
            if (effectA != null)
                effectA.KillObject();

            AudioAssistant.ShotForced(Constants.BombCrushSounds[1], 0.1f);

            // Half-second pause after the destroy animation and effect begin, before the collect
            // and the rocket launch.
            yield return new WaitForSeconds(0.5f);

            // Collecting
            LevelLogic logic = SessionAssistant.logic;
            CollectItemData colData = new CollectItemData();
            // Fixed collect id and prefab under which the firework itself is counted.
            colData.id = 9;
            colData.item = transform;
            colData.bornPos = transform.position;
            colData.prefabName = "Firework";
            logic.Collect(colData);

            // Here flying rockets
            yield return StartCoroutine(TaskChipsDestroyRoutine(3));

            // Stop blocking
            matching = false;

            // Disconect from parent
            chip.ParentRemove();

            // Waiting for animation complements
            var wait_anim = new WaitWhile(() => anim.isPlaying);
            // Waits until the destroy animation started above has stopped playing.
            yield return wait_anim;

            // Destroying chip
            Destroy(gameObject);
        }

        /// <summary>
        /// Only tasks not yet complete add candidate slots. Each must have a distinct TargetId,
        /// because Dictionary.Add throws on a repeated key.
        /// </summary>
        private void SetTargetList(ref Dictionary<int, List<Slot>> targetList, List<CollectingTask> collecting)
        {
            for (int i = 0; i < collecting.Count; i++)
            {
                if (!collecting[i].Complete)
                {
                    SetTargets(ref targetList, collecting[i].TargetId);
                }
            }
        }
        
        /// <summary>
        /// Ids outside the listed chip types add no entry, so SetRocketDestinationList skips those
        /// tasks in its first pass.
        /// </summary>
        private void SetTargets(ref Dictionary<int, List<Slot>> targetsList, int targetId)
        {
            var ide = (Constants.ChipType)targetId;
            switch (ide)
            {
                case Constants.ChipType.PhotoPart:
                    targetsList.Add(targetId, GetPhotoPartSlots());
                    break;               
                case Constants.ChipType.Cherry:
                case Constants.ChipType.Apple:
                case Constants.ChipType.Bilberry:
                case Constants.ChipType.Lemon:
                case Constants.ChipType.Grape:
                case Constants.ChipType.Raspberry:
                case Constants.ChipType.Nut:
                    targetsList.Add(targetId, GetColorSlots(targetId));
                    break;                
                case Constants.ChipType.Jam:
                    targetsList.Add(targetId, GetJamSlots());
                    break;

            }
        }

        /// <summary>
        /// For each cached Juice, takes the slot directly below its chip's slot when that slot
        /// holds a chip.
        /// </summary>
        private List<Slot> GetJamSlots()
        {
            List<Slot> result = new List<Slot>();
            List<MonoBehaviour> items = FieldAssistant.main.GetCachedItems(typeof(Juice));
            if (items != null && items.Count > 0)
            {
                for (int i = 0; i < items.Count; i++)
                {
                    var juice = (Juice)items[i];
                    var parentSlot = juice.GetChip().parentSlot.slot.bottomSlot;
                    if (parentSlot.GetChip())
                    {
                        result.Add(parentSlot);
                    }
                }
            }
            return result;
        }
        
        /// <summary>
        /// Candidates are flowerbed slots with this id, plus every slot whose chip has this id and
        /// is neither a firework nor of type Empty.
        /// </summary>
        private List<Slot> GetColorSlots(int itemId)
        {
            List<Slot> result = new List<Slot>();
            List<MonoBehaviour> flowerbeds = FieldAssistant.main.GetCachedItems(typeof(Flowerbed));
            if (flowerbeds != null && flowerbeds.Count > 0)
            {                
                for (int i = 0; i < flowerbeds.Count; i++)
                {
                    var flowerbed = (Flowerbed)flowerbeds[i];
                    if (flowerbed.id == itemId)
                    {
                        result.Add(flowerbed.slot);
                    }
                }
            }                    
            
            var slots = FieldAssistant.main.allSlots;
            for (int i = 0; i < slots.Count; i++)
            {
                if (slots[i].GetChip() && slots[i].GetChip().id == itemId
                    && slots[i].GetChip().chipType != "Firework"
                    && slots[i].GetChip().chipType != "Empty")
                    result.Add(slots[i]);
            }

            return result;
        }
        /// <summary>
        /// Scans each gnome's inclusive rectangle and keeps jelly slots that hold a non-firework
        /// chip. For example, startX 2 to endX 3 and startY 0 to endY 1 gives four cells.
        /// </summary>
        private List<Slot> GetPhotoPartSlots()
        {
            List<Slot> result = new List<Slot>();

            List<MonoBehaviour> gnomes = FieldAssistant.main.GetCachedItems(typeof(Gnome));
            if (gnomes != null && gnomes.Count > 0)
            {
                for (int i = 0; i < gnomes.Count; i++)
                {
                    Gnome gnome = (Gnome)gnomes[i];

                    for (int j = gnome.startX; j <= gnome.endX; j++)
                    {
                        for (int k = gnome.startY; k <= gnome.endY; k++)
                        {
                            Jelly jelly = FieldAssistant.main.GetJelly(j, k);
                            if (jelly && jelly.slot && jelly.slot.GetChip() && jelly.slot.GetChip().chipType != "Firework")  
                                result.Add(jelly.slot);
                        }
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// The first pass walks the tasks in order and takes one random candidate per task until
        /// rocketAmount is reached. Each pick is removed from its list so the second pass cannot
        /// choose it again. Example: three rockets and two tasks with candidates give two picks,
        /// then one pick from the pooled leftovers.
        /// </summary>
        private void SetRocketDestinationList(ref List<Slot> destList, Dictionary<int, List<Slot>> targetList, List<CollectingTask> collecting, int rocketAmount)
        {
            for (int i = 0; i < collecting.Count && destList.Count < rocketAmount; i++)
            {
                int targetId = collecting[i].TargetId;
                if (targetList.ContainsKey(targetId))
                {                    
                    var aliveSlots = targetList[targetId];
                    if (aliveSlots.Count > 0)
                    {
                        var randSlot = Random.Range(0, aliveSlots.Count);
                        destList.Add(aliveSlots[randSlot]);
                        aliveSlots.RemoveAt(randSlot);
                    }
                }
            }
            if (destList.Count < rocketAmount)
            {
                int count = rocketAmount - destList.Count;
                
                List<Slot> aliveSlots = GetRandomTable(targetList);
                // Stops early when the pooled candidates run out; TaskChipsDestroyRoutine fills
                // the rest.
                for (; count > 0 && aliveSlots.Count > 0; count--)
                {
                    var randSlot = Random.Range(0, aliveSlots.Count);
                    destList.Add(aliveSlots[randSlot]);
                    aliveSlots.RemoveAt(randSlot);
                }
            }
            
        }
        /// <summary>
        /// Flattens the same lists the first pass already trimmed, so earlier picks are excluded.
        /// </summary>
        private List<Slot> GetRandomTable(Dictionary<int, List<Slot>> table)
        {
            List<Slot> result = new List<Slot>();
            foreach(KeyValuePair<int, List<Slot>> slots in table)
            {
                if (slots.Value.Count > 0)
                    result.AddRange(slots.Value);
            }
            return result;
        }
        protected IEnumerator TaskChipsDestroyRoutine(int rocketCount)
        {
            List<Slot> rocketDestList = new List<Slot>();
            Dictionary<int, List<Slot>> targetList = new Dictionary<int, List<Slot>>();
            CollectLevelLogic levelData = SessionAssistant.logic as CollectLevelLogic;
            // Without a collect level, or with no tasks, every rocket falls through to the random
            // slots below.
            if (levelData && levelData.TaskList.Count > 0)
            {                
                SetTargetList(ref targetList, levelData.TaskList);
                SetRocketDestinationList(ref rocketDestList, targetList, levelData.TaskList, rocketCount);
            }
            if (rocketDestList.Count < rocketCount)
            {
                int lostRockets = rocketCount - rocketDestList.Count;
                for (int i = 0; i < lostRockets; i++)
                {
                    // Each fallback target must hold a chip or block and must not already be in
                    // the list.
                    rocketDestList.Add(FieldAssistant.main.GetRandomSlot((x => (x.GetChip() || x.GetBlock()) && !rocketDestList.Contains(x)), x => true));
                }
            }
            // Stays 0.1 if no rocket is launched; otherwise it ends as the last rocket's flight
            // time.
            float animDuration = 0.1f;
            foreach (var slot in rocketDestList)
            {
                GameObject rocket = ContentAssistant.main.GetItem("Rocket", RocketStart.transform.position);
                animDuration = rocket.GetComponent<FlyAnimation>().FlyTo(slot.transform.position, Vector3.one);
                // The foreach variable is fresh on each iteration in C#, so each delayed call
                // explodes its own slot when its rocket lands; the sound plays 0.1 s earlier.
                InvokeHelper.Invoke(() => slot.ProcessExplode(), animDuration);
                AudioAssistant.ShotForced(Constants.BombCrushSounds[0], animDuration - 0.1f);
            }
            // Waits only for the last rocket's flight time, not the longest one.
            yield return new WaitForSeconds(animDuration);
        }
    }
}
