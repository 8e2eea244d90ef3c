// Stand-in for DOTween's static entry points: DG.Tweening.DOTween (Init, To, ToAlpha, Sequence, Restart, Kill, settings),
// DOVirtual.DelayedCall and IDOTweenInit. Tweens made here start playing on the next frame of the player loop.
using System;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public interface IDOTweenInit
    {
        IDOTweenInit SetCapacity(int tweenersCapacity, int sequencesCapacity);
    }

    public class DOTween : IDOTweenInit
    {
        internal static bool useSafeMode = true;
        internal static float timeScale = 1f;
        internal static bool defaultAutoKill = true;
        internal static bool defaultAutoPlay = true;
        internal static Ease defaultEaseType = Ease.OutQuad;
        internal static float defaultEaseOvershootOrAmplitude = 1.70158f;
        internal static float defaultEasePeriod;
        internal static LoopType defaultLoopType = LoopType.Restart;
        private static DOTween _instance;

        private DOTween()
        {
        }

        /// <summary>
        /// Only useSafeMode is applied here. The real DOTween.Init also applies recycleAllByDefault
        /// and logBehaviour when they are given; this stub accepts both and ignores them.
        /// </summary>
        public static IDOTweenInit Init(bool? recycleAllByDefault = null, bool? useSafeMode = null, LogBehaviour? logBehaviour = null)
        {
            if (useSafeMode.HasValue)
            {
                DOTween.useSafeMode = useSafeMode.Value;
            }
            if (_instance == null)
            {
                _instance = new DOTween();
            }
            return _instance;
        }

        // Tweens are plain objects here, so capacity is only accepted.
        public IDOTweenInit SetCapacity(int tweenersCapacity, int sequencesCapacity)
        {
            return this;
        }

        internal static void ResetSettings()
        {
            useSafeMode = true;
            timeScale = 1f;
            defaultAutoKill = true;
            defaultAutoPlay = true;
            defaultEaseType = Ease.OutQuad;
            defaultEaseOvershootOrAmplitude = 1.70158f;
            defaultEasePeriod = 0f;
            defaultLoopType = LoopType.Restart;
        }

        internal static void Setup(Tween t)
        {
            t.autoKill = defaultAutoKill;
            t.isPlaying = defaultAutoPlay;
            t.loopType = defaultLoopType;
            if (!(t is Sequence))
            {
                t.easeType = defaultEaseType;
            }
            t.easeOvershootOrAmplitude = defaultEaseOvershootOrAmplitude;
            t.easePeriod = defaultEasePeriod;
            TweenManager.AddActive(t);
        }

        internal static TweenerCore<T1, T2, TPlugOptions> ApplyTo<T1, T2, TPlugOptions>(ABSTweenPlugin<T1, T2, TPlugOptions> plugin, DOGetter<T1> getter, DOSetter<T1> setter, T2 endValue, float duration) where TPlugOptions : struct
        {
            TweenerCore<T1, T2, TPlugOptions> t = new TweenerCore<T1, T2, TPlugOptions>();
            t.tweenPlugin = plugin;
            t.getter = getter;
            t.setter = setter;
            t.endValue = endValue;
            t.duration = duration < 0f ? 0f : duration;
            Setup(t);
            return t;
        }

        public static TweenerCore<float, float, FloatOptions> To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return ApplyTo(FloatPlugin.Instance, getter, setter, endValue, duration);
        }

        public static TweenerCore<int, int, NoOptions> To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
        {
            return ApplyTo(IntPlugin.Instance, getter, setter, endValue, duration);
        }

        public static TweenerCore<Vector2, Vector2, VectorOptions> To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration)
        {
            return ApplyTo(Vector2Plugin.Instance, getter, setter, endValue, duration);
        }

        public static TweenerCore<Color, Color, ColorOptions> To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
        {
            return ApplyTo(ColorPlugin.Instance, getter, setter, endValue, duration);
        }

        public static TweenerCore<Color, Color, ColorOptions> ToAlpha(DOGetter<Color> getter, DOSetter<Color> setter, float endValue, float duration)
        {
            TweenerCore<Color, Color, ColorOptions> t = ApplyTo(ColorPlugin.Instance, getter, setter, new Color(0f, 0f, 0f, endValue), duration);
            t.plugOptions.alphaOnly = true;
            return t;
        }

        /// <summary>
        /// The real DOTween offers this as a public DOTween.To overload for Vector3. Here it is
        /// internal and has its own name, so code outside this assembly cannot tween a Vector3
        /// through DOTween.To.
        /// </summary>
        internal static TweenerCore<Vector3, Vector3, VectorOptions> ToVector3(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            return ApplyTo(Vector3Plugin.Instance, getter, setter, endValue, duration);
        }

        /// <summary>
        /// The same holds for the real public DOTween.To overload for strings, which this internal
        /// ToText replaces. DOTween.Punch below is likewise public in the real library but internal
        /// here.
        /// </summary>
        internal static TweenerCore<string, string, StringOptions> ToText(DOGetter<string> getter, DOSetter<string> setter, string endValue, float duration)
        {
            return ApplyTo(StringPlugin.Instance, getter, setter, endValue, duration);
        }

        // DOTween.Punch: offsets that swing to the punch and back, each smaller by the elasticity, ending at zero.
        internal static TweenerCore<Vector3, Vector3[], Vector3ArrayOptions> Punch(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 direction, float duration, int vibrato, float elasticity)
        {
            if (elasticity > 1f)
            {
                elasticity = 1f;
            }
            else if (elasticity < 0f)
            {
                elasticity = 0f;
            }
            float strength = Mathf.Sqrt(direction.x * direction.x + direction.y * direction.y + direction.z * direction.z);
            int iterations = (int)(vibrato * duration);
            if (iterations < 2)
            {
                iterations = 2;
            }
            float decay = strength / iterations;
            float[] durations = new float[iterations];
            float sum = 0f;
            for (int i = 0; i < iterations; i++)
            {
                durations[i] = duration * ((i + 1) / (float)iterations);
                sum += durations[i];
            }
            for (int i = 0; i < iterations; i++)
            {
                durations[i] = sum > 0f ? durations[i] * duration / sum : 0f;
            }
            Vector3[] offsets = new Vector3[iterations];
            float length = strength;
            for (int i = 0; i < iterations; i++)
            {
                if (i == iterations - 1)
                {
                    offsets[i] = new Vector3(0f, 0f, 0f);
                    break;
                }
                float magnitude = i == 0 ? strength : (i % 2 != 0 ? -Mathf.Min(strength, length * elasticity) : Mathf.Min(strength, length));
                float scale = strength > 0f ? magnitude / strength : 0f;
                offsets[i] = new Vector3(direction.x * scale, direction.y * scale, direction.z * scale);
                length -= decay;
            }
            TweenerCore<Vector3, Vector3[], Vector3ArrayOptions> t = ApplyTo(Vector3ArrayPlugin.Instance, getter, setter, offsets, duration);
            t.plugOptions.durations = durations;
            return t;
        }

        public static Sequence Sequence()
        {
            Sequence s = new Sequence();
            Setup(s);
            return s;
        }

        // Kills the running tweens whose target or id is the given object.
        public static int Kill(object targetOrId, bool complete = false)
        {
            Func<Tween, bool> kill = t =>
            {
                TweenManager.Kill(t, complete);
                return true;
            };
            return TweenManager.Filtered(targetOrId, null, kill) + TweenManager.Filtered(null, targetOrId, kill);
        }

        public static int Restart(object target, object id, bool includeDelay = true, float changeDelayTo = -1f)
        {
            return TweenManager.Filtered(target, id, t =>
            {
                if (changeDelayTo >= 0f)
                {
                    t.delay = changeDelayTo;
                }
                return TweenManager.Restart(t, includeDelay);
            });
        }
    }

    public static class DOVirtual
    {
        public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true)
        {
            Sequence s = DOTween.Sequence();
            s.DoAppendInterval(delay);
            s.onStepComplete = callback;
            s.isIndependentUpdate = ignoreTimeScale;
            s.autoKill = true;
            return s;
        }
    }
}
