// Stand-in for DOTween's EaseManager (DG.Tweening.Core.Easing): Robert Penner's easing equations for every Ease,
// plus AnimationCurve eases. Start (0) and end (1) are exact for every Ease value; the Flash family runs linearly.
using System;
using UnityEngine;

namespace DG.Tweening.Core.Easing
{
    internal static class EaseManager
    {
        private const float PiOver2 = (float)(Math.PI * 0.5);
        private const float TwoPi = (float)(Math.PI * 2);

        internal static float Evaluate(Tween t, float time, float duration)
        {
            // Custom eases here come only from an AnimationCurve passed to EvaluateCurve, whereas
            // DOTween keeps a custom ease as an EaseFunction delegate, so SetEase with an
            // AnimationCurve and SetEase with a custom function both go through it.
            if (t.easeType == Ease.INTERNAL_Custom)
            {
                return EvaluateCurve(t.customEase, time, duration);
            }
            return Evaluate(t.easeType, time, duration, t.easeOvershootOrAmplitude, t.easePeriod);
        }

        internal static float EvaluateCurve(AnimationCurve curve, float time, float duration)
        {
            float p = duration > 0f ? time / duration : 1f;
            if (curve == null || curve.length == 0)
            {
                // A curve with no keys (a blank placeholder) moves linearly instead of standing still.
                return Clamp01(p);
            }
            Keyframe last = curve[curve.length - 1];
            return curve.Evaluate(p * last.time);
        }

        internal static float Evaluate(Ease easeType, float time, float duration, float overshootOrAmplitude, float period)
        {
            if (duration <= 0f || time >= duration || easeType == Ease.INTERNAL_Zero)
            {
                return 1f;
            }
            if (time <= 0f)
            {
                return 0f;
            }
            switch (easeType)
            {
                case Ease.Linear:
                    return time / duration;
                case Ease.InSine:
                    return -(float)Math.Cos(time / duration * PiOver2) + 1f;
                case Ease.OutSine:
                    return (float)Math.Sin(time / duration * PiOver2);
                case Ease.InOutSine:
                    return -0.5f * ((float)Math.Cos(Math.PI * time / duration) - 1f);
                case Ease.InQuad:
                    return (time /= duration) * time;
                case Ease.Unset:
                case Ease.OutQuad:
                    return -(time /= duration) * (time - 2f);
                case Ease.InOutQuad:
                    if ((time /= duration * 0.5f) < 1f)
                    {
                        return 0.5f * time * time;
                    }
                    return -0.5f * ((--time) * (time - 2f) - 1f);
                case Ease.InCubic:
                    return (time /= duration) * time * time;
                case Ease.OutCubic:
                    return (time = time / duration - 1f) * time * time + 1f;
                case Ease.InOutCubic:
                    if ((time /= duration * 0.5f) < 1f)
                    {
                        return 0.5f * time * time * time;
                    }
                    return 0.5f * ((time -= 2f) * time * time + 2f);
                case Ease.InQuart:
                    return (time /= duration) * time * time * time;
                case Ease.OutQuart:
                    return -((time = time / duration - 1f) * time * time * time - 1f);
                case Ease.InOutQuart:
                    if ((time /= duration * 0.5f) < 1f)
                    {
                        return 0.5f * time * time * time * time;
                    }
                    return -0.5f * ((time -= 2f) * time * time * time - 2f);
                case Ease.InQuint:
                    return (time /= duration) * time * time * time * time;
                case Ease.OutQuint:
                    return (time = time / duration - 1f) * time * time * time * time + 1f;
                case Ease.InOutQuint:
                    if ((time /= duration * 0.5f) < 1f)
                    {
                        return 0.5f * time * time * time * time * time;
                    }
                    return 0.5f * ((time -= 2f) * time * time * time * time + 2f);
                case Ease.InExpo:
                    return (float)Math.Pow(2, 10 * (time / duration - 1f));
                case Ease.OutExpo:
                    return -(float)Math.Pow(2, -10 * time / duration) + 1f;
                case Ease.InOutExpo:
                    if ((time /= duration * 0.5f) < 1f)
                    {
                        return 0.5f * (float)Math.Pow(2, 10 * (time - 1f));
                    }
                    return 0.5f * (-(float)Math.Pow(2, -10 * --time) + 2f);
                case Ease.InCirc:
                    return -((float)Math.Sqrt(1f - (time /= duration) * time) - 1f);
                case Ease.OutCirc:
                    return (float)Math.Sqrt(1f - (time = time / duration - 1f) * time);
                case Ease.InOutCirc:
                    if ((time /= duration * 0.5f) < 1f)
                    {
                        return -0.5f * ((float)Math.Sqrt(1f - time * time) - 1f);
                    }
                    return 0.5f * ((float)Math.Sqrt(1f - (time -= 2f) * time) + 1f);
                case Ease.InElastic:
                {
                    float p = period == 0f ? duration * 0.3f : period;
                    float a = overshootOrAmplitude;
                    float s;
                    if (a < 1f)
                    {
                        a = 1f;
                        s = p / 4f;
                    }
                    else
                    {
                        s = p / TwoPi * (float)Math.Asin(1f / a);
                    }
                    time = time / duration - 1f;
                    return -(a * (float)Math.Pow(2, 10 * time) * (float)Math.Sin((time * duration - s) * TwoPi / p));
                }
                case Ease.OutElastic:
                {
                    float p = period == 0f ? duration * 0.3f : period;
                    float a = overshootOrAmplitude;
                    float s;
                    if (a < 1f)
                    {
                        a = 1f;
                        s = p / 4f;
                    }
                    else
                    {
                        s = p / TwoPi * (float)Math.Asin(1f / a);
                    }
                    time /= duration;
                    return a * (float)Math.Pow(2, -10 * time) * (float)Math.Sin((time * duration - s) * TwoPi / p) + 1f;
                }
                case Ease.InOutElastic:
                {
                    float p = period == 0f ? duration * (0.3f * 1.5f) : period;
                    float a = overshootOrAmplitude;
                    float s;
                    if (a < 1f)
                    {
                        a = 1f;
                        s = p / 4f;
                    }
                    else
                    {
                        s = p / TwoPi * (float)Math.Asin(1f / a);
                    }
                    time = time / (duration * 0.5f) - 1f;
                    if (time < 0f)
                    {
                        return -0.5f * (a * (float)Math.Pow(2, 10 * time) * (float)Math.Sin((time * duration - s) * TwoPi / p));
                    }
                    return a * (float)Math.Pow(2, -10 * time) * (float)Math.Sin((time * duration - s) * TwoPi / p) * 0.5f + 1f;
                }
                case Ease.InBack:
                    return (time /= duration) * time * ((overshootOrAmplitude + 1f) * time - overshootOrAmplitude);
                case Ease.OutBack:
                    return (time = time / duration - 1f) * time * ((overshootOrAmplitude + 1f) * time + overshootOrAmplitude) + 1f;
                case Ease.InOutBack:
                {
                    float s = overshootOrAmplitude * 1.525f;
                    if ((time /= duration * 0.5f) < 1f)
                    {
                        return 0.5f * (time * time * ((s + 1f) * time - s));
                    }
                    return 0.5f * ((time -= 2f) * time * ((s + 1f) * time + s) + 2f);
                }
                case Ease.InBounce:
                    return 1f - BounceOut(duration - time, duration);
                case Ease.OutBounce:
                    return BounceOut(time, duration);
                case Ease.InOutBounce:
                    if (time < duration * 0.5f)
                    {
                        return (1f - BounceOut(duration - time * 2f, duration)) * 0.5f;
                    }
                    return BounceOut(time * 2f - duration, duration) * 0.5f + 0.5f;
                case Ease.Flash:
                case Ease.InFlash:
                case Ease.OutFlash:
                case Ease.InOutFlash:
                    // The blinking of the Flash eases is not reproduced: they run linearly.
                    return time / duration;
                default:
                    return -(time /= duration) * (time - 2f);
            }
        }

        private static float BounceOut(float time, float duration)
        {
            if ((time /= duration) < 1f / 2.75f)
            {
                return 7.5625f * time * time;
            }
            if (time < 2f / 2.75f)
            {
                return 7.5625f * (time -= 1.5f / 2.75f) * time + 0.75f;
            }
            if (time < 2.5f / 2.75f)
            {
                return 7.5625f * (time -= 2.25f / 2.75f) * time + 0.9375f;
            }
            return 7.5625f * (time -= 2.625f / 2.75f) * time + 0.984375f;
        }

        private static float Clamp01(float v)
        {
            return v < 0f ? 0f : (v > 1f ? 1f : v);
        }
    }
}
