/*
 * Tracks progress toward collecting items that share one target id, and runs the animation that
 * carries each collected item to its goal. CollectLevelLogic sends each collected item to a task's
 * CollectAction. CollectAction wraps the subclass's DoCollectAction and keeps
 * SessionAssistant.main.processing raised while it runs. The panel and photo-part subclasses fly
 * the item to the HUD slot for TargetId, while TargetHiddenTask flies a copy to a given transform.
 * Each subclass counts an item twice: once when its flight starts, which drives Complete, and
 * again in Collected after the flight ends, which drives CompleteProcces, OnUpdate and the
 * one-time OnComplete.
 */
using UnityEngine;
using System;
using System.Collections;
using UnityEngine.Events;
using Match3Engine;

/// <summary>
/// Задача по сбору
/// </summary>
public abstract class CollectingTask : IDisposable
{
    /// <summary>
    /// ID конкретной цели
    /// </summary>
    private int _targetId;
    /// <summary>
    /// Собрано
    /// </summary>
    private int _collected;
    /// <summary>
    /// Собрано (продолжительность существования)
    /// </summary>
    private int _collected_total;
    /// <summary>
    /// Необходимо собрать
    /// </summary>
    private int _need;

    /// <summary>
    /// Событие обновления
    /// </summary>
    public event UnityAction<CollectingTask> OnUpdate;
    /// <summary>
    /// Событие завершения
    /// </summary>
    public event UnityAction<CollectingTask> OnComplete;

    /// <summary>
    /// Set by the first Dispose call, so that later calls do nothing.
    /// </summary>
    private bool _disposed;

    /// <summary>
    /// When false, CollectLevelLogic.IsComplete skips this task when deciding whether the level is
    /// won.
    /// </summary>
    public abstract bool IsNeedToComplete { get; }

    /// <summary>
    /// In the subclasses this is true once enough items have started their flight;
    /// CollectLevelLogic.Collect and CanCollectById stop sending items to the task as soon as it is
    /// true.
    /// </summary>
    public abstract bool Complete { get; }

    /// <summary>
    /// In the subclasses this is true once enough items have finished their flight and been added
    /// to Collected; level completion checks this one.
    /// </summary>
    public abstract bool CompleteProcces { get; }

    /// <summary>
    /// Main tasks get a HUD collect-panel slot, and CollectLevelLogic handles their OnUpdate and
    /// OnComplete.
    /// </summary>
    public abstract bool Main { get; }

    /// <summary>
    /// Конструктор
    /// </summary>
    /// <param name="target">ID цели</param>
    /// <param name="need">Необходимо собрать</param>
    public CollectingTask(int target, int need)
        : this(target, 0, need)
    {

    }

    /// <summary>
    /// Конструктор
    /// </summary>
    /// <param name="target">ID цели</param>
    /// <param name="collected">Собрано</param>
    /// <param name="need">Необходимо собрать</param>
    public CollectingTask(int target, int collected, int need)
    {
        // These go through the properties, so Collected and Need each call UpdateEventInvoke, but
        // nothing can have subscribed yet and no handler runs.
        TargetId = target;
        Collected = collected;
        Need = need;
    }

    /// <summary>
    /// The finalizer passes false, so only the disposed flag is set and the event fields are left
    /// as they are.
    /// </summary>
    ~CollectingTask() { Dispose(false); }

    /// <summary>
    /// Можно ли заменять элемент на игровом поле сейчас
    /// </summary>
    /// <param name="id">ID элемента на поле</param>
    /// <returns>Результат</returns>
    public bool CanReplace(int id)
    {
        // Only an item of this task's own target can be refused. For example, with TargetId 7, id
        // 7 is replaceable only while ChipSet still lists chip 7, and any other id returns true.
        if (TargetId == id)
        {
            if (ChipSet.HasChip(id))
                return true;
            return false;
        }
        return true;
    }

    /// <summary>
    /// Действие после сбора
    /// </summary>
    /// <param name="data">Данные о сборе</param>
    /// <returns>Ожидание резулльтата</returns>
    public IEnumerator CollectAction(CollectItemData data)
    {
        // The counter stays raised for the whole nested action, flight waits included, and drops
        // only after DoCollectAction has run to its end.
        SessionAssistant.main.processing++;
        yield return DoCollectAction(data);
        SessionAssistant.main.processing--;
    }

    /// <summary>
    /// Действие после сбора
    /// </summary>
    /// <param name="data">Данные о сборе</param>
    /// <returns>Ожидание резулльтата</returns>
    protected abstract IEnumerator DoCollectAction(CollectItemData data);

    /// <summary>
    /// Освободить ресурсы
    /// </summary>
    public void Dispose()
    {
        // Dispose(true) clears the event subscribers; suppressing finalization then skips the
        // finalizer, which would only set the flag again.
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Cобытие обновления
    /// </summary>
    protected void UpdateEventInvoke()
    {
        // The event is null when nobody has subscribed, and invoking it then would throw.
        if (OnUpdate != null) 
            OnUpdate(this);
    }

    /// <summary>
    /// Событие завершения
    /// </summary>
    protected void CompleteEventInvoke()
    {
        if (OnComplete != null) 
            OnComplete(this);
    }

    /// <summary>
    /// Освободить ресурсы
    /// </summary>
    /// <param name="disposing">Специально</param>
    protected virtual void Dispose(bool disposing)
    {
        // A second call, whether from Dispose or the finalizer, does nothing.
        if (!_disposed)
        {
            if (disposing)
            {
                // Dropping the delegates releases every subscriber, including CollectLevelLogic's
                // HUD and finish handlers.
                OnUpdate = null;
                OnComplete = null;
            }

            _disposed = true;
        }
    }

    /// <summary>
    /// ID конкретной цели
    /// </summary>
    public int TargetId
    {
        get
        {
            return _targetId;
        }
        private set
        {
            _targetId = value;
        }
    }

    /// <summary>
    /// Собранное количество
    /// </summary>
    public int Collected
    {
        get
        {
            return _collected;
        }
        set
        {
            _collected = value;
            // Every write, including the increments in DoCollectAction, notifies subscribers; for
            // main tasks this refreshes the HUD slot.
            UpdateEventInvoke();
        }
    }

    /// <summary>
    /// Необходимое количество
    /// </summary>
    public int Need
    {
        get
        {
            return _need;
        }
        set
        {
            _need = value;
            UpdateEventInvoke();
        }
    }

    /// <summary>
    /// Общее же собранное (при всём существовании)
    /// </summary>
    public int CollectedTotal
    {
        get
        {
            return _collected_total;
        }
        // Unlike Collected and Need, changing the lifetime total raises no event.
        set {
            _collected_total = value;
        }
    }
}

/// <summary>
/// A task whose items fly to its HUD collect-panel slot; CollectLevelLogic uses it for knots, goal
/// colours, gems and lizards.
/// </summary>
public class PanelCollectingTask : CollectingTask
{
    /// <summary>
    /// Added to every sprite of the flying chip so that it draws above the field sprites.
    /// </summary>
    private const int AdditionalSortingOrder = 50;

    /// <summary>
    /// Counts each item the moment its flight starts, ahead of Collected, so Complete turns true
    /// before the last flight lands.
    /// </summary>
    private int _collectedWithoutFly;

    /// <summary>
    /// Latches after the first OnComplete, so the event fires only once even if more items land
    /// afterward.
    /// </summary>
    private bool _completeEventInvoke;

    public PanelCollectingTask(int target, int need)
        : base(target, need)
    {
        // Starts from Collected, which the two-argument base constructor sets to 0.
        _collectedWithoutFly = Collected;
        _completeEventInvoke = false;
    }

    public override bool IsNeedToComplete
    {
        get 
        {
            return true;
        }
    }

    public override bool Complete
    {
        get
        {
            // Example: with Need 3 and three chips matched in one move, all three start flying, so
            // Complete is true at once and no further chip of this id is sent here, while
            // CompleteProcces waits until each one has landed.
            return Need <= _collectedWithoutFly;
        }
    }

    public override bool CompleteProcces
    {
        get
        {
            return Need <= Collected;
        }
    }

    public override bool Main
    {
        get
        {
            return true;
        }
    }

    protected override IEnumerator DoCollectAction(CollectItemData data)
    {
        // Reached only when the target is already met; the item then adds to the lifetime total,
        // with no flight and no change to Collected.
        if (Complete)
        {
            CollectedTotal++;
        }
        else
        {
            // Without a slot for TargetId the item is not counted at all.
            Vector3? slotPos = HUDController.GetCollectPanelSlotPos(TargetId);
            if (slotPos != null)
            {
                _collectedWithoutFly++;

                // Simple collects skip the flight and the wait, so the counts rise in the same
                // frame.
                if (!data.simple)
                {
                    GameObject flyChip = null;

                    // The flying object comes, in order of preference, from a named prefab, then
                    // from a sign item for an idSign other than None, and otherwise from a sprite
                    // copy of the collected chip.
                    if (!string.IsNullOrEmpty(data.prefabName))
                    {
                        flyChip = ContentAssistant.main.GetItem(data.prefabName, data.bornPos);
                    }
                    else if (data.idSign != (int) ItemType.None)
                    {
                        flyChip = ContentAssistant.main.GetItemSign(data.bornPos, data.idSign);
                    }
                    else
                    {
                        flyChip = CollectLevelLogic.GetCopyChip(data.item);
                    }

                    SpecialActionForSpecialTiles(flyChip, data);

                    // Without a given punch direction, Vector3.down is turned by a random integer
                    // from -20 to 19, because integer Random.Range leaves out the upper bound.
                    Vector3 punchVec = data.punchDir != Vector3.zero ? data.punchDir : Utils.Rotate2DVec(Vector3.down, UnityEngine.Random.Range(-20, 20));

                    float animDuration = 0;

                    if (flyChip != null)
                    {
                        Animator anim = flyChip.GetComponent<Animator>();

                        // The custom branch passes the start and end waits, an animator trigger
                        // fired during the flight and the custom end scale. The other branch
                        // passes 0, 0, null, false and 1 for these. In both branches an upScale of
                        // 0 becomes 1.
                        if (anim != null && data.hasCustomAnimation)
                        {
                            animDuration = AnimationAssistant.main.CollectChipFlyTo(
                                flyChip.transform,
                                slotPos.Value,
                                punchVec * 0.35f,
                                data.upScale != 0 ? data.upScale : 1,
                                data.waitStartAnimationDuration,
                                data.waitEndAnimationDuration,
                                () => { anim.SetTrigger(data.startAnimationTrigger); },
                                data.isCustomEndScale,
                                data.endScaleFactor,
                                OnMoveComplete);
                        }
                        else
                        {
                            animDuration = AnimationAssistant.main.CollectChipFlyTo(
                                flyChip.transform,
                                slotPos.Value,
                                punchVec * 0.35f,
                                data.upScale != 0 ? data.upScale : 1,
                                0,
                                0,
                                null,
                                false,
                                1,
                                OnMoveComplete);
                        }
                        // The copy is destroyed 0.1 s after the flight ends, and the coroutine
                        // waits 0.2 s past the flight, so the copy is gone before the count rises.
                        UnityEngine.Object.Destroy(flyChip, animDuration + 0.1f);
                    }

                    AudioAssistant.Shot("MatchFly", 0.4f);

                    SpriteRenderer[] srs = flyChip.GetComponentsInChildren<SpriteRenderer>();
                    if (srs != null)
                    {
                        foreach (SpriteRenderer sr in srs)
                        {
                            sr.sortingOrder += AdditionalSortingOrder;
                        }
                    }

                    yield return new WaitForSeconds(animDuration + 0.2f);
                }

                // Collected rises only after the wait, which fires OnUpdate; the lifetime total
                // follows.
                Collected++;
                CollectedTotal++;

                // Example: with Need 5, the fifth landing makes Collected 5, fires OnComplete and
                // latches the flag, so a sixth landing fires nothing.
                if (Need <= Collected && !_completeEventInvoke)
                {
                    _completeEventInvoke = !_completeEventInvoke;
                    CompleteEventInvoke();
                }
            }
            else if (ResourceManager.GetGeneralSettings().DebugMode)
            {
                Debug.LogFormat("Panel have not slot for chip {0}", TargetId);
            }
        }
    }

    /// <summary>
    /// Only prefabs whose name contains "Lizard" get special handling, and the flying object must
    /// then carry a Lizard component.
    /// </summary>
    private void SpecialActionForSpecialTiles(GameObject flyGO, CollectItemData data)
    {
        if (!string.IsNullOrEmpty(data.prefabName))
        {
            if (data.prefabName.Contains("Lizard"))
            {
                flyGO.GetComponent<Lizard>().PlayRunAnimation();
            }
        }
    }

    /// <summary>
    /// Runs when the chip reaches the slot: it plays the add sound and, if a slot for TargetId is
    /// found, pulses it.
    /// </summary>
    private void OnMoveComplete()
    {
        AudioAssistant.Shot("TileBarAdd");
        UICollectTaskInfo slot = HUDController.GetCollectPanelSlot(TargetId);
        if (slot)
        {
            slot.PlayPulseAnimation();
        }
    }
}

/// <summary>
/// Задача по сбору фотоэлементов
/// </summary>
public class PhotopartPanelCollectingTask : CollectingTask
{
    /// <summary>
    /// The same early count as in PanelCollectingTask: it rises when the flight starts, and
    /// Complete reads it.
    /// </summary>
    private int _collectedWithoutFly;
    private bool _completeEventInvoke;

    public PhotopartPanelCollectingTask(int target, int need)
        : base(target, need)
    {
        _collectedWithoutFly = Collected;
        _completeEventInvoke = false;
    }

    public override bool IsNeedToComplete
    {
        get
        {
            return true;
        }
    }

    public override bool Complete
    {
        get
        {
            return Need <= _collectedWithoutFly;
        }
    }

    public override bool CompleteProcces
    {
        get
        {
            return Need <= Collected;
        }
    }

    public override bool Main
    {
        get
        {
            return true;
        }
    }

    protected override IEnumerator DoCollectAction(CollectItemData data)
    {
        // Unlike the panel task, the collected element itself flies rather than a copy, and it is
        // destroyed after the flight.
        Vector3? slotPos = HUDController.GetCollectPanelSlotPos(TargetId);
        if (slotPos != null)
        {
            _collectedWithoutFly++;
            SpriteRenderer hiddenElemSR = data.item.GetComponent<SpriteRenderer>();
            // Raised by 100 so the element draws above the field while it flies.
            hiddenElemSR.sortingOrder = hiddenElemSR.sortingOrder + 100;

            Vector3 punch = Utils.Rotate2DVec(Vector3.down, UnityEngine.Random.Range(0, 360));
            
            float animDuration = AnimationAssistant.main.CollectElemFlyTo(
                data.item.transform, 
                slotPos.Value, 
                Utils.Rotate2DVec(Vector3.down, UnityEngine.Random.Range(0, 360)) * 0.2f, 
                0.00001f, 
                1, 
                1.2f,
                data.upScale,
                true,
                8f);

			AudioAssistant.Shot("MatchFly", 0.4f);

            // The element's object is destroyed 0.1 s after the flight and only then does
            // Collected rise; this task never changes CollectedTotal.
            yield return new WaitForSeconds(animDuration + 0.1f);

            GameObject.Destroy(data.item.gameObject);

            Collected++;
            
            // OnComplete fires once here, the same way as in the panel task.
            if (Need <= Collected && !_completeEventInvoke)
            {
                _completeEventInvoke = !_completeEventInvoke;
                CompleteEventInvoke();
            }
        }
        else
        {
            // With no slot, the element is left where it is and is not counted.
            Debug.LogFormat("Panel have not slot for chip {0}", TargetId);
        }
    }
}

/// <summary>
/// Задача по сбору
/// </summary>
public class TargetHiddenTask : CollectingTask
{
    /// <summary>
    /// Counts the flights started; Complete reads it.
    /// </summary>
    private int _collectedWithoutFly;
    /// <summary>
    /// Цель, после которой будет уничтожена цель
    /// </summary>
    public Transform target;

    private bool _completeEventInvoke;

    private bool _disposed;

    public TargetHiddenTask(int targetId, int need)
        : base(targetId, need)
    {
        _collectedWithoutFly = Collected;
        _completeEventInvoke = false;
    }

    /// <summary>
    /// This task is not needed for the level win and is not main, so it has no HUD slot and AddTask
    /// does not subscribe to its events.
    /// </summary>
    public override bool IsNeedToComplete
    {
        get { return false; }
    }

    public override bool Complete
    {
        get
        {
            return Need <= _collectedWithoutFly;
        }
    }

    public override bool CompleteProcces
    {
        get
        {
            return Need <= Collected;
        }
    }

    public override bool Main
    {
        get
        {
            return false;
        }
    }

    /// <summary>
    /// The public target field must be set before the first collect, because its position is where
    /// the flight ends.
    /// </summary>
    protected override IEnumerator DoCollectAction(CollectItemData data)
    {
        _collectedWithoutFly++;

        GameObject flyChip = null;
        
        if (!string.IsNullOrEmpty(data.prefabName))
        {
            flyChip = ContentAssistant.main.GetItem(data.prefabName, data.bornPos);
        }
        else
        {
            // Without a prefab name the flying object is always a sprite copy; idSign is not
            // consulted here.
            flyChip = CollectLevelLogic.GetCopyChip(data.item);
        }

        Vector3 punchVec = data.punchDir != Vector3.zero ? data.punchDir : Utils.Rotate2DVec(Vector3.down, UnityEngine.Random.Range(-20, 20));

        float animDuration = AnimationAssistant.main.CollectChipFlyTo(
            flyChip.transform, 
            target.position, 
            punchVec * 0.35f,
            data.upScale != 0 ? data.upScale : 1, 
            data.waitStartAnimationDuration, 
            data.waitEndAnimationDuration,
            null,
            false,
            1,
            null);

		AudioAssistant.Shot("MatchFly", 0.4f);

        // maxDuration equals animDuration when that is positive and 0 otherwise. The wait runs 0.2
        // s past it, while the copy is destroyed 0.1 s after the flight.
        float maxDuration = 0;
        // --- Наш (ДАННЫЙ) элемент
        if (maxDuration < animDuration)
        {
            maxDuration = animDuration;
        }
        UnityEngine.Object.Destroy(flyChip, animDuration + 0.1f);

        yield return new WaitForSeconds(maxDuration + 0.2f);

        Collected++;

        if (Need <= Collected && !_completeEventInvoke)
        {
            _completeEventInvoke = !_completeEventInvoke;
            CompleteEventInvoke();
        }
    }

    /// <summary>
    /// Releases the target reference when disposing, then lets the base clear the events; this
    /// class keeps its own disposed flag next to the base one.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (!_disposed)
        {
            if (disposing)
            {
                target = null;
            }

            _disposed = true;
        }

        base.Dispose(disposing);
    }
}
