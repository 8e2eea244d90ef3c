// Stand-in for DOTween's TweenManager and DOTweenComponent: the list of running tweens, advanced once a frame on the
// engine stand-in's player loop (UnityEngine.StandIn.Runner.Updated) by Time.deltaTime (unscaled for SetUpdate(true)),
// and emptied when the runner resets.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;

namespace DG.Tweening
{
    internal static class TweenManager
    {
        private static readonly List<Tween> _activeTweens = new List<Tween>();
        private static bool _hooked;

        internal static void AddActive(Tween t)
        {
            Hook();
            t.active = true;
            _activeTweens.Add(t);
        }

        internal static void RemoveActive(Tween t)
        {
            _activeTweens.Remove(t);
        }

        private static void Hook()
        {
            if (_hooked)
            {
                return;
            }
            _hooked = true;
            Runner.Updated += Update;
            Runner.Resetting += Reset;
        }

        private static void Reset()
        {
            for (int i = 0; i < _activeTweens.Count; i++)
            {
                _activeTweens[i].active = false;
                _activeTweens[i].isPlaying = false;
            }
            _activeTweens.Clear();
            DOTween.ResetSettings();
        }

        /// <summary>
        /// Runs once per frame in the player-loop update for every playing tween. DOTween also
        /// drives tweens set to late, fixed or manual update from those loops, but here only the
        /// independent-update flag changes anything, by switching to unscaled time.
        /// </summary>
        private static void Update()
        {
            if (_activeTweens.Count == 0)
            {
                return;
            }
            float deltaTime = Time.deltaTime * DOTween.timeScale;
            float unscaledDeltaTime = Time.unscaledDeltaTime * DOTween.timeScale;
            Tween[] tweens = _activeTweens.ToArray();
            for (int i = 0; i < tweens.Length; i++)
            {
                Tween t = tweens[i];
                if (!t.active || !t.isPlaying || t.isSequenced)
                {
                    continue;
                }
                float dt = (t.isIndependentUpdate ? unscaledDeltaTime : deltaTime) * t.timeScale;
                if (!t.delayComplete)
                {
                    t.elapsedDelay += dt;
                    if (t.elapsedDelay < t.delay)
                    {
                        continue;
                    }
                    dt = t.elapsedDelay - t.delay;
                    t.elapsedDelay = t.delay;
                    t.delayComplete = true;
                }
                if (t.Goto(t.elapsed + dt, UpdateMode.Update))
                {
                    Despawn(t);
                }
            }
        }

        internal static bool Callback(TweenCallback callback)
        {
            if (!DOTween.useSafeMode)
            {
                callback();
                return true;
            }
            try
            {
                callback();
            }
            catch (Exception e)
            {
                Debug.LogWarning("DOTween: an error inside a tween callback was silently taken care of > " + e.Message + "\n\n" + e.StackTrace + "\n\n");
                return false;
            }
            return true;
        }

        // Kills a tween: it stops for good and fires OnKill (a Sequence's nested tweens too).
        internal static void Despawn(Tween t)
        {
            if (!t.active)
            {
                return;
            }
            t.active = false;
            t.isPlaying = false;
            _activeTweens.Remove(t);
            if (t.onKill != null)
            {
                Callback(t.onKill);
            }
            Sequence s = t as Sequence;
            if (s != null)
            {
                for (int i = 0; i < s.items.Count; i++)
                {
                    if (s.items[i].tween != null)
                    {
                        Despawn(s.items[i].tween);
                    }
                }
            }
        }

        internal static bool Play(Tween t)
        {
            if (t.isPlaying || t.isComplete)
            {
                return false;
            }
            t.isPlaying = true;
            if (t.playedOnce && t.delayComplete && t.onPlay != null)
            {
                Callback(t.onPlay);
            }
            return true;
        }

        internal static bool Pause(Tween t)
        {
            if (!t.isPlaying)
            {
                return false;
            }
            t.isPlaying = false;
            if (t.onPause != null)
            {
                Callback(t.onPause);
            }
            return true;
        }

        internal static bool Rewind(Tween t, bool includeDelay)
        {
            bool wasPlaying = t.isPlaying;
            t.isPlaying = false;
            bool rewound = false;
            if (includeDelay && t.delay > 0f)
            {
                rewound = t.delayComplete || t.elapsedDelay > 0f;
                t.delayComplete = false;
                t.elapsedDelay = 0f;
            }
            if (t.elapsed > 0f || t.completedLoops > 0 || t.isComplete || !t.startupDone)
            {
                rewound = true;
                if (!t.startupDone && !t.Startup())
                {
                    Despawn(t);
                    return true;
                }
                t.ResetPlayState();
                t.ApplyRewind();
                if (t.onRewind != null && t.active)
                {
                    Callback(t.onRewind);
                }
            }
            if (wasPlaying && t.onPause != null && t.active)
            {
                Callback(t.onPause);
            }
            return rewound;
        }

        internal static bool Restart(Tween t, bool includeDelay)
        {
            bool wasPaused = !t.isPlaying;
            Rewind(t, includeDelay);
            if (!t.active)
            {
                return false;
            }
            t.isPlaying = true;
            if (wasPaused && t.playedOnce && t.delayComplete && t.onPlay != null)
            {
                Callback(t.onPlay);
            }
            return true;
        }

        internal static bool Complete(Tween t, bool withCallbacks)
        {
            if (t.loops < 0 || t.isComplete)
            {
                return false;
            }
            t.delayComplete = true;
            t.elapsedDelay = t.delay;
            bool needsKilling = t.Goto(t.FullDuration, withCallbacks ? UpdateMode.Update : UpdateMode.IgnoreOnUpdate);
            t.isPlaying = false;
            if (t.active && (needsKilling || t.autoKill))
            {
                Despawn(t);
            }
            return true;
        }

        internal static void Kill(Tween t, bool complete)
        {
            if (complete)
            {
                Complete(t, true);
                if (!t.active)
                {
                    return;
                }
            }
            Despawn(t);
        }

        // Runs an operation on every running (not nested) tween whose target and id match (a null filter matches all);
        // returns how many tweens it changed.
        internal static int Filtered(object target, object id, Func<Tween, bool> operation)
        {
            int count = 0;
            Tween[] tweens = _activeTweens.ToArray();
            for (int i = 0; i < tweens.Length; i++)
            {
                Tween t = tweens[i];
                if (!t.active || t.isSequenced)
                {
                    continue;
                }
                if (target != null && !Equals(t.target, target))
                {
                    continue;
                }
                if (id != null && !Equals(t.id, id))
                {
                    continue;
                }
                if (operation(t))
                {
                    count++;
                }
            }
            return count;
        }
    }
}
