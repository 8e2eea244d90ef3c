/*
 * A field block that stays locked in its slot until a collect task for its target color is full,
 * then drives across the board. On collect levels, CreateTask registers a TargetHiddenTask at
 * session start. Task updates copy the collected count into BottleCount, which refreshes the
 * liquid fill, and task completion calls Activate after 0.2 s. DestroyLine swaps the bottle for
 * the blade, moves through free slots and explodes each one, then runs a cross explosion where it
 * stopped. It then reports a collect, removes the task and destroys the object, whose OnDestroy
 * releases the slot.
 */
using System.Collections;
using UnityEngine;
using Match3Engine.Explosions;
using Match3Engine.LawnmowerBuilder;

namespace Match3Engine
{
    public class Lawnmower : Block
    {
        /// <summary>
        /// Used both to pick the colored sprites and as the target id of the collect task.
        /// </summary>
        public int targetColor = 0;
        /// <summary>
        /// Number of collected items needed to activate; also the denominator of the bottle fill
        /// ratio.
        /// </summary>
        public int activateCount;
        public int BottleCount
        {
            get { return _bottleCount; }
            set 
            { 
                // Negative values are ignored; any accepted value also refreshes the liquid fill.
                if (0 <= value)
                {
                    _bottleCount = value;
                    UpdateBottle();
                }
            }
        }
        public MoveDirection direction;
        /// <summary>
        /// Also indexes Constants.BombCrushEffects and the explosion and impulse maps, so it must
        /// stay within their ranges.
        /// </summary>
        public int destroyExplosionRadius = 0;
        public float speed = 10f;
        [SerializeField] private SpriteComponent body;
        [SerializeField] private LawnmowerBottle bottle;
        [SerializeField] private LawnmowerBlade blade;

        /// <summary>
        /// Set once by Activate so a second call never starts another run.
        /// </summary>
        private bool _activated;
        private int _bottleCount;
        private TargetHiddenTask _activateTask;
        private CrossExplosion _explosion;

        private void Awake()
        {
            _activated = false;
            _bottleCount = 0;
            FieldAssistant.main.CacheItem(this);
        }

        private void OnDestroy()
        {
            slot.locked = false;
            slot.gravity = true;
            slot.SetBlock(null);
            FieldAssistant.main.field.blocks[slot.x, slot.y] = 0;
            FieldAssistant.main.RemoveCachedItem(this);
            // Unsubscribes in case the object dies before the session starts, so CreateTask is not
            // called on a destroyed block.
            SessionAssistant.OnSessionStart -= CreateTask;            
            if (_activateTask != null)
            {
                _activateTask.Dispose();
                _activateTask = null;
            }
        }

        public override void Initialize()
        {
            // The slot stays locked and without gravity while the lawnmower sits there; OnDestroy
            // restores both.
            slot.locked = true;
            slot.gravity = false;

            eventCountBorn = SessionAssistant.EventCount;

            LawnmowerResources lawnResources = ResourceManager.GetResource<LawnmowerResources>("Match3/LawnmowerResources");
            
            Sprite bodySprite = lawnResources.GetBody(direction, targetColor);
            body.SetSprite(bodySprite);
            body.SetDirection(direction);
            
            Sprite liquidSprite = lawnResources.GetLiquid(direction, targetColor);
            bottle.GetLiquid().SetSprite(liquidSprite);
            bottle.GetLiquid().SetDirection(direction);
            // Awake zeroes the count, so unless the setter has run since, the liquid starts empty.
            bottle.GetLiquid().SetFilled(BottleCount);
            bottle.GetLiquid().SetFlip(direction == MoveDirection.Up);
            
            Sprite glassSprite = lawnResources.GetGlass(direction);
            bottle.GetGlass().SetSprite(glassSprite);
            bottle.GetGlass().SetDirection(direction);

            Sprite bladeSprite = lawnResources.GetBlade(direction);
            blade.GetBlade().SetSprite(bladeSprite);
            blade.GetBlade().SetDirection(direction);
            
            Sprite bladeOverSprite = lawnResources.GetBladeOver(direction);
            blade.GetBladeOver().SetSprite(bladeOverSprite);
            blade.GetBladeOver().SetDirection(direction);
            
            Sprite rivetSprite = lawnResources.GetRivet(direction, targetColor);
            blade.GetRivet().SetSprite(rivetSprite);
            blade.GetRivet().SetDirection(direction);
            
            bottle.Show();
            blade.Hide();
            _explosion = new CrossExplosion(Constants.GetExplosionMap(destroyExplosionRadius), 
                Constants.GetImpulseMap(destroyExplosionRadius), destroyExplosionRadius + 1, 0.2f);
            
            // Task creation waits for session start; CreateTask removes itself from the event so
            // it runs once.
            SessionAssistant.OnSessionStart += CreateTask;
        }

        private void CreateTask()
        {
            SessionAssistant.OnSessionStart -= CreateTask;
            
            // Other level logics get no task, so nothing in this class ever calls Activate.
            CollectLevelLogic collectLogic = SessionAssistant.logic as CollectLevelLogic;
            if (collectLogic != null)
            {
                _activateTask = new TargetHiddenTask(
                    targetColor, activateCount);
                _activateTask.target = gameObject.GetComponent<Transform>();
                _activateTask.OnUpdate += OnTaskUpdate;
                _activateTask.OnComplete += OnTaskComplete;
                collectLogic.AddTask(_activateTask);
            }
        }

        public void Activate()
        {
            // Example: activateCount 5 and five collected give BottleCount 5, so the run starts,
            // and only once.
            if (activateCount <= BottleCount && !_activated)
            {
                _activated = !_activated;
                StartCoroutine(DestroyLine());
            }
        }

        public override void TryCrush()
        {
        }
        
        private void UpdateBottle()
        {
            // Example: 3 collected out of 6 gives a fill of 0.5.
            bottle.GetLiquid().SetFilled((float) BottleCount / (float) activateCount);
        }
        
        private void OnTaskComplete(CollectingTask controlTask)
        {
            InvokeHelper.Invoke(Activate, 0.2f);
        }

        private void OnTaskUpdate(CollectingTask controlTask)
        {
            BottleCount = controlTask.Collected;
        }

        private IEnumerator DestroyLine()
        {
            // Both shared session counters stay raised for the whole run and are lowered just
            // before Destroy.
            SessionAssistant.main.animate++;
            SessionAssistant.main.matching++;
            
            bottle.Hide();
            blade.Show();
            
            yield return new WaitForSeconds(0.1f);

            Slot currentSlot = slot;
            Slot targetSlot = GetNextSlot(slot, direction);
            // Moves while the next slot exists and holds neither a block nor an obstacle. If the
            // first neighbor is blocked, currentSlot stays the starting slot and the explosion
            // happens there.
            while (targetSlot && (!targetSlot.GetBlock() && !targetSlot.GetObstacle()))
            {
                // Each slot is exploded only after the lawnmower has arrived on it.
                yield return MoveTo(targetSlot.transform.position);
                currentSlot = targetSlot;
                targetSlot.ProcessExplode();
                targetSlot = GetNextSlot(targetSlot, direction);
            }
            
            var o = ContentAssistant.main.GetItem(Constants.BombCrushEffects[destroyExplosionRadius], transform.position);

            ParticleEffectBase effect = o.GetComponent<ParticleEffectBase>();
            if (effect != null)
                effect.KillObject();

            yield return _explosion.Do(currentSlot);
            
            CollectLawnmower();
            
            RemoveTask();
            
            SessionAssistant.main.matching--;
            SessionAssistant.main.animate--;

            // The slot field still names the starting slot, so OnDestroy unlocks that slot, not
            // currentSlot.
            Destroy(gameObject);
            yield return null;
        }

        private void RemoveTask()
        {
            CollectLevelLogic collectLogic = SessionAssistant.logic as CollectLevelLogic;
            if (collectLogic != null)
                collectLogic.RemoveTask(_activateTask);
        }

        private IEnumerator MoveTo(Vector3 position)
        {
            // MoveTowards never overshoots, so exact equality is reached. At speed 10 and 0.016 s
            // per frame, each step covers 0.16 units.
            while (transform.position != position)
            {
                transform.position = Vector3.MoveTowards(transform.position, position, speed * Time.deltaTime);
                yield return new WaitForEndOfFrame();
            }
        }

        /// <summary>
        /// Unknown directions return null, which ends the loop in DestroyLine.
        /// </summary>
        private Slot GetNextSlot(Slot currSlot, MoveDirection dir)
        {
            switch (dir)
            {
                case MoveDirection.Up:
                    return currSlot.topSlot;
                case MoveDirection.Down:
                    return currSlot.bottomSlot;
                case MoveDirection.Left:
                    return currSlot.leftSlot;
                case MoveDirection.Right:
                    return currSlot.rightSlot;
                default:
                    return null;
            }
        }

        private void CollectLawnmower()
        {
            // Reports the lawnmower to the level logic as a collected item with a fixed id and
            // prefab.
            LevelLogic logic = SessionAssistant.logic;
            CollectItemData data = new CollectItemData();
            data.id = 29;
            data.item = transform;
            data.bornPos = transform.position;
            data.prefabName = "FlyEnergy";
            logic.Collect(data);
        }

        public override void OnClick()
        {
            if (anim)
                anim.Play("Click");
        }
    }
}
