// Stand-in for DOTween's TweenExtensions: controlling a tween (Play, Pause, TogglePause, Kill, Complete), asking about
// it (IsActive, IsPlaying, Duration) and waiting for it in a coroutine (WaitForCompletion). A null or killed tween is ignored,
// as in DOTween's safe mode; a tween nested in a Sequence is driven by the Sequence.
using UnityEngine;

namespace DG.Tweening
{
    public static class TweenExtensions
    {
        private static bool Controllable(Tween t)
        {
            return t != null && t.active && !t.isSequenced;
        }

        public static T Play<T>(this T t) where T : Tween
        {
            if (Controllable(t))
            {
                TweenManager.Play(t);
            }
            return t;
        }

        public static T Pause<T>(this T t) where T : Tween
        {
            if (Controllable(t))
            {
                TweenManager.Pause(t);
            }
            return t;
        }

        public static void TogglePause(this Tween t)
        {
            if (!Controllable(t))
            {
                return;
            }
            if (t.isPlaying)
            {
                TweenManager.Pause(t);
            }
            else
            {
                TweenManager.Play(t);
            }
        }

        public static void Kill(this Tween t, bool complete = false)
        {
            if (Controllable(t))
            {
                TweenManager.Kill(t, complete);
            }
        }

        public static void Complete(this Tween t)
        {
            Complete(t, false);
        }

        // withCallbacks: a Sequence also fires the callbacks placed on its timeline (the tweens' own OnComplete fires
        // either way).
        public static void Complete(this Tween t, bool withCallbacks)
        {
            if (Controllable(t))
            {
                TweenManager.Complete(t, withCallbacks);
            }
        }

        public static bool IsActive(this Tween t)
        {
            return t != null && t.active;
        }

        public static bool IsPlaying(this Tween t)
        {
            return t != null && t.active && t.isPlaying;
        }

        public static float Duration(this Tween t, bool includeLoops = true)
        {
            if (t == null || !t.active)
            {
                return 0f;
            }
            return includeLoops ? t.FullDuration : t.duration;
        }

        public static CustomYieldInstruction WaitForCompletion(this Tween t)
        {
            return new WaitForTweenCompletion(t);
        }

        private sealed class WaitForTweenCompletion : CustomYieldInstruction
        {
            private readonly Tween _tween;

            internal WaitForTweenCompletion(Tween tween)
            {
                _tween = tween;
            }

            public override bool keepWaiting
            {
                get { return _tween != null && _tween.active && !_tween.isComplete; }
            }
        }
    }
}
