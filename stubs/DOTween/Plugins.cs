// Stand-in for DOTween's tween plugins (DG.Tweening.Plugins): how each value type (float, int, Vector2, Vector3,
// Color, Quaternion from euler angles, string, path, punch arrays) reads its start value and is eased towards its
// end value. At the end of a tween the end value is set exactly.
using System;
using System.Text;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Core.PathCore;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening.Plugins.Core
{
    internal abstract class ABSTweenPlugin<T1, T2, TPlugOptions> where TPlugOptions : struct
    {
        internal abstract T2 ConvertToStartValue(TweenerCore<T1, T2, TPlugOptions> t, T1 value);

        internal abstract void SetRelativeEndValue(TweenerCore<T1, T2, TPlugOptions> t);

        internal abstract void SetChangeValue(TweenerCore<T1, T2, TPlugOptions> t);

        // time is the position inside the loop (already mirrored for Yoyo); incrementalLoops the loops to add.
        internal abstract void EvaluateAndApply(TweenerCore<T1, T2, TPlugOptions> t, float time, int incrementalLoops);

        protected static bool AtEnd<TA, TB, TC>(TweenerCore<TA, TB, TC> t, float time, int incrementalLoops) where TC : struct
        {
            return incrementalLoops == 0 && time >= t.duration && t.easeType != Ease.INTERNAL_Custom;
        }
    }

    internal sealed class FloatPlugin : ABSTweenPlugin<float, float, FloatOptions>
    {
        internal static readonly FloatPlugin Instance = new FloatPlugin();

        internal override float ConvertToStartValue(TweenerCore<float, float, FloatOptions> t, float value)
        {
            return value;
        }

        internal override void SetRelativeEndValue(TweenerCore<float, float, FloatOptions> t)
        {
            t.endValue = t.startValue + t.endValue;
        }

        internal override void SetChangeValue(TweenerCore<float, float, FloatOptions> t)
        {
            t.changeValue = t.endValue - t.startValue;
        }

        internal override void EvaluateAndApply(TweenerCore<float, float, FloatOptions> t, float time, int incrementalLoops)
        {
            float value = AtEnd(t, time, incrementalLoops)
                ? t.endValue
                : t.startValue + t.changeValue * (incrementalLoops + t.EasedPercentage(time));
            if (t.plugOptions.snapping)
            {
                value = (float)Math.Round(value);
            }
            t.setter(value);
        }
    }

    internal sealed class IntPlugin : ABSTweenPlugin<int, int, NoOptions>
    {
        internal static readonly IntPlugin Instance = new IntPlugin();

        internal override int ConvertToStartValue(TweenerCore<int, int, NoOptions> t, int value)
        {
            return value;
        }

        internal override void SetRelativeEndValue(TweenerCore<int, int, NoOptions> t)
        {
            t.endValue = t.startValue + t.endValue;
        }

        internal override void SetChangeValue(TweenerCore<int, int, NoOptions> t)
        {
            t.changeValue = t.endValue - t.startValue;
        }

        internal override void EvaluateAndApply(TweenerCore<int, int, NoOptions> t, float time, int incrementalLoops)
        {
            t.setter((int)Math.Round(t.startValue + (double)t.changeValue * (incrementalLoops + t.EasedPercentage(time))));
        }
    }

    internal sealed class Vector2Plugin : ABSTweenPlugin<Vector2, Vector2, VectorOptions>
    {
        internal static readonly Vector2Plugin Instance = new Vector2Plugin();

        internal override Vector2 ConvertToStartValue(TweenerCore<Vector2, Vector2, VectorOptions> t, Vector2 value)
        {
            return value;
        }

        internal override void SetRelativeEndValue(TweenerCore<Vector2, Vector2, VectorOptions> t)
        {
            t.endValue = new Vector2(t.startValue.x + t.endValue.x, t.startValue.y + t.endValue.y);
        }

        internal override void SetChangeValue(TweenerCore<Vector2, Vector2, VectorOptions> t)
        {
            t.changeValue = new Vector2(t.endValue.x - t.startValue.x, t.endValue.y - t.startValue.y);
        }

        internal override void EvaluateAndApply(TweenerCore<Vector2, Vector2, VectorOptions> t, float time, int incrementalLoops)
        {
            Vector2 value;
            if (AtEnd(t, time, incrementalLoops))
            {
                value = t.endValue;
            }
            else
            {
                float e = incrementalLoops + t.EasedPercentage(time);
                value = new Vector2(t.startValue.x + t.changeValue.x * e, t.startValue.y + t.changeValue.y * e);
            }
            if (t.plugOptions.snapping)
            {
                value = new Vector2((float)Math.Round(value.x), (float)Math.Round(value.y));
            }
            AxisConstraint axis = t.plugOptions.axisConstraint;
            if (axis != AxisConstraint.None)
            {
                Vector2 current = t.getter();
                if ((axis & AxisConstraint.X) != 0)
                {
                    current.x = value.x;
                }
                if ((axis & AxisConstraint.Y) != 0)
                {
                    current.y = value.y;
                }
                value = current;
            }
            t.setter(value);
        }
    }

    internal sealed class Vector3Plugin : ABSTweenPlugin<Vector3, Vector3, VectorOptions>
    {
        internal static readonly Vector3Plugin Instance = new Vector3Plugin();

        internal override Vector3 ConvertToStartValue(TweenerCore<Vector3, Vector3, VectorOptions> t, Vector3 value)
        {
            return value;
        }

        internal override void SetRelativeEndValue(TweenerCore<Vector3, Vector3, VectorOptions> t)
        {
            t.endValue = new Vector3(t.startValue.x + t.endValue.x, t.startValue.y + t.endValue.y, t.startValue.z + t.endValue.z);
        }

        internal override void SetChangeValue(TweenerCore<Vector3, Vector3, VectorOptions> t)
        {
            t.changeValue = new Vector3(t.endValue.x - t.startValue.x, t.endValue.y - t.startValue.y, t.endValue.z - t.startValue.z);
        }

        internal override void EvaluateAndApply(TweenerCore<Vector3, Vector3, VectorOptions> t, float time, int incrementalLoops)
        {
            Vector3 value;
            if (AtEnd(t, time, incrementalLoops))
            {
                value = t.endValue;
            }
            else
            {
                float e = incrementalLoops + t.EasedPercentage(time);
                value = new Vector3(t.startValue.x + t.changeValue.x * e, t.startValue.y + t.changeValue.y * e, t.startValue.z + t.changeValue.z * e);
            }
            if (t.plugOptions.snapping)
            {
                value = new Vector3((float)Math.Round(value.x), (float)Math.Round(value.y), (float)Math.Round(value.z));
            }
            AxisConstraint axis = t.plugOptions.axisConstraint;
            if (axis != AxisConstraint.None)
            {
                Vector3 current = t.getter();
                if ((axis & AxisConstraint.X) != 0)
                {
                    current.x = value.x;
                }
                if ((axis & AxisConstraint.Y) != 0)
                {
                    current.y = value.y;
                }
                if ((axis & AxisConstraint.Z) != 0)
                {
                    current.z = value.z;
                }
                value = current;
            }
            t.setter(value);
        }
    }

    internal sealed class ColorPlugin : ABSTweenPlugin<Color, Color, ColorOptions>
    {
        internal static readonly ColorPlugin Instance = new ColorPlugin();

        internal override Color ConvertToStartValue(TweenerCore<Color, Color, ColorOptions> t, Color value)
        {
            return value;
        }

        internal override void SetRelativeEndValue(TweenerCore<Color, Color, ColorOptions> t)
        {
            Color s = t.startValue;
            Color e = t.endValue;
            t.endValue = new Color(s.r + e.r, s.g + e.g, s.b + e.b, s.a + e.a);
        }

        internal override void SetChangeValue(TweenerCore<Color, Color, ColorOptions> t)
        {
            Color s = t.startValue;
            Color e = t.endValue;
            t.changeValue = new Color(e.r - s.r, e.g - s.g, e.b - s.b, e.a - s.a);
        }

        internal override void EvaluateAndApply(TweenerCore<Color, Color, ColorOptions> t, float time, int incrementalLoops)
        {
            Color value;
            if (AtEnd(t, time, incrementalLoops))
            {
                value = t.endValue;
            }
            else
            {
                float p = incrementalLoops + t.EasedPercentage(time);
                Color s = t.startValue;
                Color c = t.changeValue;
                value = new Color(s.r + c.r * p, s.g + c.g * p, s.b + c.b * p, s.a + c.a * p);
            }
            if (t.plugOptions.alphaOnly)
            {
                Color current = t.getter();
                current.a = value.a;
                value = current;
            }
            t.setter(value);
        }
    }

    // Rotations are tweened on euler angles: Fast takes the shortest way on each axis, FastBeyond360 the whole way,
    // the AxisAdd modes add the end value to the start.
    internal sealed class QuaternionPlugin : ABSTweenPlugin<Quaternion, Vector3, QuaternionOptions>
    {
        internal static readonly QuaternionPlugin Instance = new QuaternionPlugin();

        internal override Vector3 ConvertToStartValue(TweenerCore<Quaternion, Vector3, QuaternionOptions> t, Quaternion value)
        {
            return value.eulerAngles;
        }

        internal override void SetRelativeEndValue(TweenerCore<Quaternion, Vector3, QuaternionOptions> t)
        {
            t.endValue = new Vector3(t.startValue.x + t.endValue.x, t.startValue.y + t.endValue.y, t.startValue.z + t.endValue.z);
        }

        internal override void SetChangeValue(TweenerCore<Quaternion, Vector3, QuaternionOptions> t)
        {
            Vector3 s = t.startValue;
            Vector3 e = t.endValue;
            switch (t.plugOptions.rotateMode)
            {
                // Here the AxisAdd modes simply add euler angles and apply them through
                // Quaternion.Euler, whereas DOTween composes the added rotation with the target's
                // starting rotation as quaternions, around the world or local axes.
                case RotateMode.WorldAxisAdd:
                case RotateMode.LocalAxisAdd:
                    t.changeValue = e;
                    t.endValue = new Vector3(s.x + e.x, s.y + e.y, s.z + e.z);
                    break;
                case RotateMode.FastBeyond360:
                    t.changeValue = new Vector3(e.x - s.x, e.y - s.y, e.z - s.z);
                    break;
                default:
                    t.changeValue = new Vector3(Shortest(e.x - s.x), Shortest(e.y - s.y), Shortest(e.z - s.z));
                    break;
            }
        }

        private static float Shortest(float delta)
        {
            delta %= 360f;
            if (delta > 180f)
            {
                delta -= 360f;
            }
            else if (delta < -180f)
            {
                delta += 360f;
            }
            return delta;
        }

        internal override void EvaluateAndApply(TweenerCore<Quaternion, Vector3, QuaternionOptions> t, float time, int incrementalLoops)
        {
            Vector3 euler;
            if (AtEnd(t, time, incrementalLoops))
            {
                euler = t.endValue;
            }
            else
            {
                float e = incrementalLoops + t.EasedPercentage(time);
                euler = new Vector3(t.startValue.x + t.changeValue.x * e, t.startValue.y + t.changeValue.y * e, t.startValue.z + t.changeValue.z * e);
            }
            t.setter(Quaternion.Euler(euler));
        }
    }

    // DOText: the end text is written over the start text from the left, as many characters as the eased percentage.
    internal sealed class StringPlugin : ABSTweenPlugin<string, string, StringOptions>
    {
        internal static readonly StringPlugin Instance = new StringPlugin();

        internal override string ConvertToStartValue(TweenerCore<string, string, StringOptions> t, string value)
        {
            return value ?? string.Empty;
        }

        internal override void SetRelativeEndValue(TweenerCore<string, string, StringOptions> t)
        {
        }

        internal override void SetChangeValue(TweenerCore<string, string, StringOptions> t)
        {
            if (t.endValue == null)
            {
                t.endValue = string.Empty;
            }
            t.changeValue = t.endValue;
        }

        /// <summary>
        /// The scrambleMode, scrambledChars and richTextEnabled options are never read in this
        /// stub, whereas DOTween fills the characters not yet revealed with scrambled ones and
        /// steps over rich text tags when those options are set.
        /// </summary>
        internal override void EvaluateAndApply(TweenerCore<string, string, StringOptions> t, float time, int incrementalLoops)
        {
            float p = t.EasedPercentage(time);
            if (p >= 1f)
            {
                t.setter(t.endValue);
                return;
            }
            if (p < 0f)
            {
                p = 0f;
            }
            string start = t.isRelative ? string.Empty : t.startValue;
            string end = t.changeValue;
            int len = Math.Min(end.Length, (int)Math.Round(end.Length * p));
            StringBuilder sb = new StringBuilder(end, 0, len, Math.Max(start.Length, end.Length));
            if (len < start.Length)
            {
                int keep = (int)Math.Round((start.Length - len) * (1f - p));
                sb.Append(start, len, Math.Min(keep, start.Length - len));
            }
            t.setter(sb.ToString());
        }
    }

    // DOPath: the path runs from the position the target has when the tween starts through the waypoints, at an even
    // speed along its length.
    internal sealed class PathPlugin : ABSTweenPlugin<Vector3, Path, PathOptions>
    {
        internal static readonly PathPlugin Instance = new PathPlugin();

        internal override Path ConvertToStartValue(TweenerCore<Vector3, Path, PathOptions> t, Vector3 value)
        {
            t.endValue.SetStart(value);
            return t.endValue;
        }

        internal override void SetRelativeEndValue(TweenerCore<Vector3, Path, PathOptions> t)
        {
            t.endValue.MakeRelative();
        }

        /// <summary>
        /// The isClosedPath option is not read in this stub, so the path does not run back to its
        /// first point, as a closed path does in DOTween.
        /// </summary>
        internal override void SetChangeValue(TweenerCore<Vector3, Path, PathOptions> t)
        {
            t.endValue.Build();
            t.changeValue = t.endValue;
        }

        internal override void EvaluateAndApply(TweenerCore<Vector3, Path, PathOptions> t, float time, int incrementalLoops)
        {
            Path path = t.changeValue;
            Vector3 point = path.GetPoint(t.EasedPercentage(time));
            if (incrementalLoops > 0)
            {
                Vector3 first = path.wps[0];
                Vector3 last = path.wps[path.wps.Length - 1];
                point = new Vector3(point.x + (last.x - first.x) * incrementalLoops, point.y + (last.y - first.y) * incrementalLoops, point.z + (last.z - first.z) * incrementalLoops);
            }
            t.setter(point);
        }
    }

    // Punch: the end value holds offsets from the start value, each reached in its own share of the duration; the last
    // offset is zero, so the target ends where it began.
    internal sealed class Vector3ArrayPlugin : ABSTweenPlugin<Vector3, Vector3[], Vector3ArrayOptions>
    {
        internal static readonly Vector3ArrayPlugin Instance = new Vector3ArrayPlugin();

        internal override Vector3[] ConvertToStartValue(TweenerCore<Vector3, Vector3[], Vector3ArrayOptions> t, Vector3 value)
        {
            return new[] { value };
        }

        internal override void SetRelativeEndValue(TweenerCore<Vector3, Vector3[], Vector3ArrayOptions> t)
        {
        }

        internal override void SetChangeValue(TweenerCore<Vector3, Vector3[], Vector3ArrayOptions> t)
        {
            t.changeValue = t.endValue;
        }

        internal override void EvaluateAndApply(TweenerCore<Vector3, Vector3[], Vector3ArrayOptions> t, float time, int incrementalLoops)
        {
            Vector3 start = t.startValue[0];
            Vector3[] offsets = t.endValue;
            float[] durations = t.plugOptions.durations;
            if (offsets.Length == 0)
            {
                t.setter(start);
                return;
            }
            float p = Mathf.Clamp01(t.EasedPercentage(time));
            float at = p * t.duration;
            int index = 0;
            float segmentStart = 0f;
            while (index < offsets.Length - 1 && at > segmentStart + durations[index])
            {
                segmentStart += durations[index];
                index++;
            }
            Vector3 from = index == 0 ? new Vector3(0f, 0f, 0f) : offsets[index - 1];
            Vector3 to = offsets[index];
            float segment = durations[index] > 0f ? Mathf.Clamp01((at - segmentStart) / durations[index]) : 1f;
            Vector3 offset = p >= 1f ? offsets[offsets.Length - 1] : new Vector3(from.x + (to.x - from.x) * segment, from.y + (to.y - from.y) * segment, from.z + (to.z - from.z) * segment);
            Vector3 value = new Vector3(start.x + offset.x, start.y + offset.y, start.z + offset.z);
            if (t.plugOptions.snapping)
            {
                value = new Vector3((float)Math.Round(value.x), (float)Math.Round(value.y), (float)Math.Round(value.z));
            }
            t.setter(value);
        }
    }
}

namespace DG.Tweening.Plugins.Core.PathCore
{
    public class Path
    {
        internal PathType type;
        internal int subdivisionsXSegment;
        internal Vector3[] wps;
        private Vector3[] _samples;
        private float[] _lengths;
        private float _length;

        internal Path(PathType type, Vector3[] waypoints, int subdivisionsXSegment)
        {
            this.type = type;
            this.subdivisionsXSegment = Math.Max(1, subdivisionsXSegment);
            int count = waypoints == null ? 0 : waypoints.Length;
            wps = new Vector3[count + 1];
            for (int i = 0; i < count; i++)
            {
                wps[i + 1] = waypoints[i];
            }
        }

        internal void SetStart(Vector3 start)
        {
            wps[0] = start;
        }

        internal void MakeRelative()
        {
            Vector3 s = wps[0];
            for (int i = 1; i < wps.Length; i++)
            {
                wps[i] = new Vector3(wps[i].x + s.x, wps[i].y + s.y, wps[i].z + s.z);
            }
        }

        internal void Build()
        {
            int segments = wps.Length - 1;
            if (segments <= 0)
            {
                _samples = new[] { wps[0] };
                _lengths = new[] { 0f };
                _length = 0f;
                return;
            }
            int perSegment = type == PathType.Linear ? 1 : subdivisionsXSegment * 4;
            _samples = new Vector3[segments * perSegment + 1];
            _lengths = new float[_samples.Length];
            int n = 0;
            for (int s = 0; s < segments; s++)
            {
                for (int i = 0; i < perSegment; i++)
                {
                    _samples[n++] = SegmentPoint(s, (float)i / perSegment);
                }
            }
            _samples[n] = wps[wps.Length - 1];
            _length = 0f;
            _lengths[0] = 0f;
            for (int i = 1; i < _samples.Length; i++)
            {
                _length += Distance(_samples[i - 1], _samples[i]);
                _lengths[i] = _length;
            }
        }

        private Vector3 SegmentPoint(int segment, float t)
        {
            Vector3 p1 = wps[segment];
            Vector3 p2 = wps[segment + 1];
            if (type == PathType.Linear)
            {
                return new Vector3(p1.x + (p2.x - p1.x) * t, p1.y + (p2.y - p1.y) * t, p1.z + (p2.z - p1.z) * t);
            }
            Vector3 p0 = segment > 0 ? wps[segment - 1] : p1;
            Vector3 p3 = segment + 2 < wps.Length ? wps[segment + 2] : p2;
            return new Vector3(CatmullRom(p0.x, p1.x, p2.x, p3.x, t), CatmullRom(p0.y, p1.y, p2.y, p3.y, t), CatmullRom(p0.z, p1.z, p2.z, p3.z, t));
        }

        private static float CatmullRom(float p0, float p1, float p2, float p3, float t)
        {
            float t2 = t * t;
            float t3 = t2 * t;
            return 0.5f * (2f * p1 + (-p0 + p2) * t + (2f * p0 - 5f * p1 + 4f * p2 - p3) * t2 + (-p0 + 3f * p1 - 3f * p2 + p3) * t3);
        }

        private static float Distance(Vector3 a, Vector3 b)
        {
            float dx = b.x - a.x;
            float dy = b.y - a.y;
            float dz = b.z - a.z;
            return (float)Math.Sqrt(dx * dx + dy * dy + dz * dz);
        }

        internal Vector3 GetPoint(float percentage)
        {
            if (percentage >= 1f || _length <= 0f)
            {
                return wps[wps.Length - 1];
            }
            if (percentage <= 0f)
            {
                return wps[0];
            }
            float distance = percentage * _length;
            int lo = 0;
            int hi = _lengths.Length - 1;
            while (hi - lo > 1)
            {
                int mid = (lo + hi) / 2;
                if (_lengths[mid] < distance)
                {
                    lo = mid;
                }
                else
                {
                    hi = mid;
                }
            }
            float span = _lengths[hi] - _lengths[lo];
            float f = span > 0f ? (distance - _lengths[lo]) / span : 0f;
            Vector3 a = _samples[lo];
            Vector3 b = _samples[hi];
            return new Vector3(a.x + (b.x - a.x) * f, a.y + (b.y - a.y) * f, a.z + (b.z - a.z) * f);
        }
    }
}
