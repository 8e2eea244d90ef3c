// Stand-in for DOTween's tween types (DG.Tweening.Tween, Tweener, Sequence and DG.Tweening.Core.TweenerCore):
// a real timeline. A tween waits out its delay, captures its start value when it first runs, eases towards its end
// value over its duration, loops (Restart / Yoyo / Incremental, -1 = forever) and fires OnStart, OnPlay, OnUpdate,
// OnStepComplete, OnComplete, OnPause and OnKill as DOTween does. A Sequence places tweens, intervals and callbacks on
// its own timeline and drives the nested ones itself.
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening.Core;
using DG.Tweening.Core.Easing;
using DG.Tweening.Plugins.Core;
using UnityEngine;

namespace DG.Tweening
{
    internal enum UpdateMode
    {
        Update,
        Goto,
        IgnoreOnUpdate,
        IgnoreOnComplete
    }

    public abstract class Tween
    {
        internal object id;
        internal object target;
        internal float timeScale = 1f;

        internal TweenCallback onStart;
        internal TweenCallback onPlay;
        internal TweenCallback onPause;
        internal TweenCallback onRewind;
        internal TweenCallback onUpdate;
        internal TweenCallback onStepComplete;
        internal TweenCallback onComplete;
        internal TweenCallback onKill;

        internal float duration;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal float delay;
        internal bool autoKill;
        internal bool isRelative;
        internal Ease easeType = Ease.OutQuad;
        internal AnimationCurve customEase;
        internal float easeOvershootOrAmplitude = 1.70158f;
        internal float easePeriod;
        internal bool isIndependentUpdate;

        internal bool active;
        internal bool isPlaying;
        internal bool isComplete;
        internal bool startupDone;
        internal bool playedOnce;
        internal bool delayComplete = true;
        internal float elapsedDelay;
        // Time played on the loops' timeline (delay excluded), its loop count and the position inside the current loop.
        internal float elapsed;
        internal int completedLoops;
        internal float position;
        internal Sequence sequenceParent;

        internal bool isSequenced
        {
            get { return sequenceParent != null; }
        }

        internal float FullDuration
        {
            get { return loops < 0 ? float.PositiveInfinity : duration * loops; }
        }

        // Captures start values; false when the tween can't run (its target is gone) and must be killed.
        internal abstract bool Startup();

        // Sets the tween's state at loopPosition of loop loopIndex, coming from the previous loop and position;
        // true when it failed and the tween must be killed.
        internal abstract bool ApplyTween(int prevLoop, float prevPosition, int loopIndex, float loopPosition, UpdateMode mode);

        // Puts the target back at the start of the timeline, without callbacks.
        internal abstract void ApplyRewind();

        internal void ResetPlayState()
        {
            elapsed = 0f;
            completedLoops = 0;
            position = 0f;
            isComplete = false;
        }

        // Moves the tween to toElapsed on its loops' timeline. Returns true when the tween must be killed (it completed
        // with autoKill on, or it failed).
        internal bool Goto(float toElapsed, UpdateMode mode)
        {
            if (!startupDone && !Startup())
            {
                return true;
            }
            if (!playedOnce && mode == UpdateMode.Update)
            {
                playedOnce = true;
                if (onStart != null)
                {
                    TweenManager.Callback(onStart);
                    if (!active)
                    {
                        return false;
                    }
                }
                if (onPlay != null)
                {
                    TweenManager.Callback(onPlay);
                    if (!active)
                    {
                        return false;
                    }
                }
            }
            float full = FullDuration;
            if (toElapsed < 0f)
            {
                toElapsed = 0f;
            }
            if (toElapsed > full)
            {
                toElapsed = full;
            }
            int prevLoops = completedLoops;
            float prevPosition = position;
            bool wasComplete = isComplete;
            int newLoops;
            float newPosition;
            if (duration <= 0f)
            {
                newLoops = loops < 0 ? completedLoops + 1 : loops;
                newPosition = 0f;
            }
            else if (loops >= 0 && toElapsed >= full)
            {
                newLoops = loops;
                newPosition = duration;
            }
            else
            {
                newLoops = (int)(toElapsed / duration);
                newPosition = toElapsed - newLoops * duration;
                if (newPosition < 0f)
                {
                    newPosition = 0f;
                }
                if (newPosition > duration)
                {
                    newPosition = duration;
                }
            }
            elapsed = toElapsed;
            completedLoops = newLoops;
            position = newPosition;
            isComplete = loops >= 0 && newLoops >= loops;
            int newSteps = mode == UpdateMode.Update && newLoops > prevLoops ? newLoops - prevLoops : 0;
            bool wasPlaying = isPlaying;
            if (isComplete)
            {
                isPlaying = false;
            }
            int applyLoop = isComplete ? Math.Max(0, loops - 1) : newLoops;
            float applyPosition = isComplete ? duration : newPosition;
            if (ApplyTween(prevLoops, prevPosition, applyLoop, applyPosition, mode))
            {
                return true;
            }
            if (!active)
            {
                return false;
            }
            if (onUpdate != null && mode != UpdateMode.IgnoreOnUpdate)
            {
                TweenManager.Callback(onUpdate);
            }
            for (int i = 0; i < newSteps && onStepComplete != null && active; i++)
            {
                TweenManager.Callback(onStepComplete);
            }
            if (isComplete && !wasComplete && mode != UpdateMode.IgnoreOnComplete && onComplete != null && active)
            {
                TweenManager.Callback(onComplete);
            }
            if (!isPlaying && wasPlaying && (!isComplete || !autoKill) && onPause != null && active)
            {
                TweenManager.Callback(onPause);
            }
            return active && autoKill && isComplete;
        }

        internal bool TargetDestroyed()
        {
            UnityEngine.Object unityObject = target as UnityEngine.Object;
            return !ReferenceEquals(unityObject, null) && unityObject == null;
        }
    }

    public abstract class Tweener : Tween
    {
        internal Tweener()
        {
        }
    }

    public sealed class Sequence : Tween
    {
        internal sealed class Item
        {
            internal Tween tween;
            internal TweenCallback callback;
            internal float position;
            internal float endPosition;
            internal bool fired;
        }

        internal readonly List<Item> items = new List<Item>();
        internal float lastTweenInsertTime;

        internal Sequence()
        {
            easeType = Ease.Linear;
        }

        private bool ValidateAdd(Tween t)
        {
            if (startupDone)
            {
                Debug.LogWarning("DOTween: a Sequence can't be changed once it has started (the tween was not added)");
                return false;
            }
            if (t == null)
            {
                Debug.LogWarning("DOTween: a null tween can't be added to a Sequence");
                return false;
            }
            if (!t.active)
            {
                Debug.LogWarning("DOTween: a killed tween can't be added to a Sequence");
                return false;
            }
            if (t.isSequenced || t == this)
            {
                Debug.LogWarning("DOTween: this tween is already inside a Sequence and can't be added to another");
                return false;
            }
            return true;
        }

        internal Sequence DoInsert(Tween t, float atPosition)
        {
            if (!ValidateAdd(t))
            {
                return this;
            }
            TweenManager.RemoveActive(t);
            atPosition += t.delay;
            lastTweenInsertTime = atPosition;
            t.sequenceParent = this;
            if (t.loops < 0)
            {
                t.loops = 1;
            }
            t.autoKill = false;
            t.delay = 0f;
            t.elapsedDelay = 0f;
            t.delayComplete = true;
            t.isPlaying = true;
            t.ResetPlayState();
            float end = atPosition + t.FullDuration;
            items.Add(new Item { tween = t, position = atPosition, endPosition = end });
            if (end > duration)
            {
                duration = end;
            }
            return this;
        }

        internal Sequence DoInsertCallback(TweenCallback callback, float atPosition)
        {
            if (startupDone)
            {
                Debug.LogWarning("DOTween: a Sequence can't be changed once it has started (the callback was not added)");
                return this;
            }
            lastTweenInsertTime = atPosition;
            items.Add(new Item { callback = callback, position = atPosition, endPosition = atPosition });
            if (atPosition > duration)
            {
                duration = atPosition;
            }
            return this;
        }

        internal Sequence DoAppendInterval(float interval)
        {
            if (startupDone)
            {
                return this;
            }
            lastTweenInsertTime = duration;
            duration += interval;
            return this;
        }

        internal Sequence DoPrependInterval(float interval)
        {
            if (startupDone)
            {
                return this;
            }
            Shift(interval);
            lastTweenInsertTime = 0f;
            return this;
        }

        private void Shift(float length)
        {
            for (int i = 0; i < items.Count; i++)
            {
                items[i].position += length;
                items[i].endPosition += length;
            }
            duration += length;
        }

        // Once started, the timeline is locked and its tweens and callbacks are run in time order.
        internal override bool Startup()
        {
            startupDone = true;
            List<Item> sorted = items.OrderBy(x => x.position).ToList();
            items.Clear();
            items.AddRange(sorted);
            return true;
        }

        private float TimelineTime(int loop, float loopPosition)
        {
            return loopType == LoopType.Yoyo && loop % 2 == 1 ? duration - loopPosition : loopPosition;
        }

        /// <summary>
        /// Positions map straight onto the sequence's timeline and easeType is never read, so an
        /// ease set on a Sequence plays as Linear. DOTween eases a Sequence's timeline by its ease.
        /// </summary>
        internal override bool ApplyTween(int prevLoop, float prevPosition, int loopIndex, float loopPosition, UpdateMode mode)
        {
            if (loopIndex == prevLoop)
            {
                return Cycle(TimelineTime(prevLoop, prevPosition), TimelineTime(loopIndex, loopPosition), mode);
            }
            if (Cycle(TimelineTime(prevLoop, prevPosition), TimelineTime(prevLoop, duration), mode))
            {
                return true;
            }
            if (!active)
            {
                return false;
            }
            ResetCallbacks();
            if (loopType != LoopType.Yoyo)
            {
                RewindNested();
                return Cycle(0f, loopPosition, mode);
            }
            return Cycle(TimelineTime(loopIndex, 0f), TimelineTime(loopIndex, loopPosition), mode);
        }

        // Drives the nested tweens and callbacks from one time on the sequence's timeline to another.
        private bool Cycle(float from, float to, UpdateMode mode)
        {
            if (to >= from)
            {
                for (int i = 0; i < items.Count; i++)
                {
                    Item item = items[i];
                    if (item.position > to)
                    {
                        continue;
                    }
                    if (item.callback != null)
                    {
                        if (!item.fired)
                        {
                            item.fired = true;
                            if (mode == UpdateMode.Update)
                            {
                                TweenManager.Callback(item.callback);
                            }
                        }
                    }
                    else
                    {
                        Tween t = item.tween;
                        float local = to - item.position;
                        float full = t.FullDuration;
                        if (local > full)
                        {
                            local = full;
                        }
                        if (t.isComplete && local >= full)
                        {
                            continue;
                        }
                        if (t.Goto(local, mode))
                        {
                            return true;
                        }
                    }
                    if (!active)
                    {
                        return false;
                    }
                }
            }
            else
            {
                for (int i = items.Count - 1; i >= 0; i--)
                {
                    Item item = items[i];
                    if (item.tween == null || item.position > from || !item.tween.startupDone)
                    {
                        continue;
                    }
                    Tween t = item.tween;
                    float local = to - item.position;
                    if (local < 0f)
                    {
                        local = 0f;
                    }
                    if (local > t.FullDuration)
                    {
                        local = t.FullDuration;
                    }
                    if (local == t.elapsed && !t.isComplete)
                    {
                        continue;
                    }
                    if (t.Goto(local, mode == UpdateMode.Update ? UpdateMode.IgnoreOnComplete : mode))
                    {
                        return true;
                    }
                    if (!active)
                    {
                        return false;
                    }
                }
            }
            return false;
        }

        private void ResetCallbacks()
        {
            for (int i = 0; i < items.Count; i++)
            {
                items[i].fired = false;
            }
        }

        private void RewindNested()
        {
            for (int i = items.Count - 1; i >= 0; i--)
            {
                Tween t = items[i].tween;
                if (t != null && t.startupDone)
                {
                    t.ResetPlayState();
                    t.ApplyRewind();
                }
            }
        }

        internal override void ApplyRewind()
        {
            ResetCallbacks();
            RewindNested();
        }
    }
}

namespace DG.Tweening.Core
{
    public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
    {
        internal T2 startValue;
        internal T2 endValue;
        internal T2 changeValue;
        internal TPlugOptions plugOptions;
        internal DOGetter<T1> getter;
        internal DOSetter<T1> setter;
        internal ABSTweenPlugin<T1, T2, TPlugOptions> tweenPlugin;

        internal TweenerCore()
        {
        }

        internal override bool Startup()
        {
            startupDone = true;
            if (TargetDestroyed())
            {
                return false;
            }
            if (DOTween.useSafeMode)
            {
                try
                {
                    DoStartup();
                }
                catch (Exception e)
                {
                    Debug.LogWarning("DOTween: a tween's start value could not be read (its target is missing?); the tween is killed > " + e.Message);
                    return false;
                }
            }
            else
            {
                DoStartup();
            }
            return true;
        }

        private void DoStartup()
        {
            startValue = tweenPlugin.ConvertToStartValue(this, getter());
            if (isRelative)
            {
                tweenPlugin.SetRelativeEndValue(this);
            }
            tweenPlugin.SetChangeValue(this);
        }

        internal override bool ApplyTween(int prevLoop, float prevPosition, int loopIndex, float loopPosition, UpdateMode mode)
        {
            bool inverse = loopType == LoopType.Yoyo && loopIndex % 2 == 1;
            float time = inverse ? duration - loopPosition : loopPosition;
            int incrementalLoops = loopType == LoopType.Incremental ? loopIndex : 0;
            return Apply(time, incrementalLoops);
        }

        internal override void ApplyRewind()
        {
            Apply(0f, 0);
        }

        private bool Apply(float time, int incrementalLoops)
        {
            if (TargetDestroyed())
            {
                return true;
            }
            if (DOTween.useSafeMode)
            {
                try
                {
                    tweenPlugin.EvaluateAndApply(this, time, incrementalLoops);
                }
                catch (Exception e)
                {
                    Debug.LogWarning("DOTween: a tween's target could not be set (it is missing?); the tween is killed > " + e.Message);
                    return true;
                }
            }
            else
            {
                tweenPlugin.EvaluateAndApply(this, time, incrementalLoops);
            }
            return false;
        }

        internal float EasedPercentage(float time)
        {
            return EaseManager.Evaluate(this, time, duration);
        }
    }
}
