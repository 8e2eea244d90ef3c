// Stand-in for DOTween's plugin options (DG.Tweening.Plugins.Options): the per-type settings a
// TweenerCore<T1, T2, TPlugOptions> carries (snapping, axis constraint, alpha only, rotate mode, path settings).
using UnityEngine;

namespace DG.Tweening.Plugins.Options
{
    public struct NoOptions
    {
    }

    public struct FloatOptions
    {
        public bool snapping;
    }

    public struct VectorOptions
    {
        public AxisConstraint axisConstraint;
        public bool snapping;
    }

    public struct ColorOptions
    {
        public bool alphaOnly;
    }

    public struct QuaternionOptions
    {
        public RotateMode rotateMode;
        public AxisConstraint axisConstraint;
        public Vector3 up;
    }

    public struct StringOptions
    {
        public bool richTextEnabled;
        public ScrambleMode scrambleMode;
        public char[] scrambledChars;
    }

    public struct PathOptions
    {
        public PathMode mode;
        public bool isClosedPath;
        public bool useLocalPosition;
        public Transform parent;
    }

    public struct Vector3ArrayOptions
    {
        public AxisConstraint axisConstraint;
        public bool snapping;
        internal float[] durations;
    }
}
