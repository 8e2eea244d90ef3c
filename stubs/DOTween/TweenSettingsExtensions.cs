// Stand-in for DOTween's TweenSettingsExtensions: chainable settings (SetEase, SetDelay, SetLoops, SetTarget, OnStart,
// OnComplete) and Sequence building (Append, Join, AppendInterval, PrependInterval, AppendCallback).
using UnityEngine;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        private static bool Unlocked(Tween t)
        {
            return t != null && t.active && !t.startupDone && !t.isSequenced;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            if (t == null || !t.active)
            {
                return t;
            }
            t.easeType = ease;
            t.customEase = null;
            return t;
        }

        public static T SetEase<T>(this T t, AnimationCurve animCurve) where T : Tween
        {
            if (t == null || !t.active)
            {
                return t;
            }
            t.easeType = Ease.INTERNAL_Custom;
            t.customEase = animCurve;
            return t;
        }

        // A delay can be set until the tween starts.
        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            if (!Unlocked(t))
            {
                return t;
            }
            t.delay = delay < 0f ? 0f : delay;
            t.elapsedDelay = 0f;
            t.delayComplete = t.delay <= 0f;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            if (!Unlocked(t))
            {
                return t;
            }
            t.loops = loops < -1 ? -1 : (loops == 0 ? 1 : loops);
            return t;
        }

        public static T SetTarget<T>(this T t, object target) where T : Tween
        {
            if (t == null || !t.active)
            {
                return t;
            }
            t.target = target;
            return t;
        }

        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t == null || !t.active)
            {
                return t;
            }
            t.onStart = action;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t == null || !t.active)
            {
                return t;
            }
            t.onComplete = action;
            return t;
        }

        public static Sequence Append(this Sequence s, Tween t)
        {
            if (s == null || !s.active)
            {
                return s;
            }
            return s.DoInsert(t, s.duration);
        }

        public static Sequence Join(this Sequence s, Tween t)
        {
            if (s == null || !s.active)
            {
                return s;
            }
            return s.DoInsert(t, s.lastTweenInsertTime);
        }

        public static Sequence AppendInterval(this Sequence s, float interval)
        {
            if (s == null || !s.active)
            {
                return s;
            }
            return s.DoAppendInterval(interval);
        }

        public static Sequence PrependInterval(this Sequence s, float interval)
        {
            if (s == null || !s.active)
            {
                return s;
            }
            return s.DoPrependInterval(interval);
        }

        public static Sequence AppendCallback(this Sequence s, TweenCallback callback)
        {
            if (s == null || !s.active || callback == null)
            {
                return s;
            }
            return s.DoInsertCallback(callback, s.duration);
        }
    }
}
