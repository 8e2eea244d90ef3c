// Stand-in for DOTween's ShortcutExtensions for Transform (DOMove, DOMoveX/Y, DOLocalMove, DOLocalMoveY, DOScale,
// DORotate, DOLocalRotate, DOPunchScale, DOPath, DOLocalPath) and Component.DOKill. Each tween targets the component.
using DG.Tweening.Core;
using DG.Tweening.Plugins.Core;
using DG.Tweening.Plugins.Core.PathCore;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static int DOKill(this Component target, bool complete = false)
        {
            return TweenManager.Filtered(target, null, t =>
            {
                TweenManager.Kill(t, complete);
                return true;
            });
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            TweenerCore<Vector3, Vector3, VectorOptions> t = DOTween.ToVector3(() => target.position, x => target.position = x, endValue, duration);
            t.plugOptions.snapping = snapping;
            t.target = target;
            return t;
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            TweenerCore<Vector3, Vector3, VectorOptions> t = DOTween.ToVector3(() => target.position, x => target.position = x, new Vector3(endValue, 0f, 0f), duration);
            t.plugOptions.axisConstraint = AxisConstraint.X;
            t.plugOptions.snapping = snapping;
            t.target = target;
            return t;
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            TweenerCore<Vector3, Vector3, VectorOptions> t = DOTween.ToVector3(() => target.position, x => target.position = x, new Vector3(0f, endValue, 0f), duration);
            t.plugOptions.axisConstraint = AxisConstraint.Y;
            t.plugOptions.snapping = snapping;
            t.target = target;
            return t;
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            TweenerCore<Vector3, Vector3, VectorOptions> t = DOTween.ToVector3(() => target.localPosition, x => target.localPosition = x, endValue, duration);
            t.plugOptions.snapping = snapping;
            t.target = target;
            return t;
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            TweenerCore<Vector3, Vector3, VectorOptions> t = DOTween.ToVector3(() => target.localPosition, x => target.localPosition = x, new Vector3(0f, endValue, 0f), duration);
            t.plugOptions.axisConstraint = AxisConstraint.Y;
            t.plugOptions.snapping = snapping;
            t.target = target;
            return t;
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, Vector3 endValue, float duration)
        {
            TweenerCore<Vector3, Vector3, VectorOptions> t = DOTween.ToVector3(() => target.localScale, x => target.localScale = x, endValue, duration);
            t.target = target;
            return t;
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static TweenerCore<Quaternion, Vector3, QuaternionOptions> DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            TweenerCore<Quaternion, Vector3, QuaternionOptions> t = DOTween.ApplyTo(QuaternionPlugin.Instance, () => target.rotation, x => target.rotation = x, endValue, duration);
            t.plugOptions.rotateMode = mode;
            t.target = target;
            return t;
        }

        public static TweenerCore<Quaternion, Vector3, QuaternionOptions> DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            TweenerCore<Quaternion, Vector3, QuaternionOptions> t = DOTween.ApplyTo(QuaternionPlugin.Instance, () => target.localRotation, x => target.localRotation = x, endValue, duration);
            t.plugOptions.rotateMode = mode;
            t.target = target;
            return t;
        }

        public static TweenerCore<Vector3, Vector3[], Vector3ArrayOptions> DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            TweenerCore<Vector3, Vector3[], Vector3ArrayOptions> t = DOTween.Punch(() => target.localScale, x => target.localScale = x, punch, duration, vibrato, elasticity);
            t.target = target;
            return t;
        }

        // The path starts where the transform is when the tween starts; pathMode only orients a look-ahead, which
        // the project never asks for, so it is kept and not used.
        public static TweenerCore<Vector3, Path, PathOptions> DOPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null)
        {
            // The gizmoColor argument is ignored and resolution is passed on as given. DOTween
            // raises a resolution below 1 to 1 and hands gizmoColor to the Path, which draws the
            // path in that colour in the editor.
            TweenerCore<Vector3, Path, PathOptions> t = DOTween.ApplyTo(PathPlugin.Instance, () => target.position, x => target.position = x, new Path(pathType, path, resolution), duration);
            t.plugOptions.mode = pathMode;
            t.target = target;
            return t;
        }

        public static TweenerCore<Vector3, Path, PathOptions> DOLocalPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null)
        {
            // As in DOPath, gizmoColor is ignored and resolution is not raised to at least 1, both
            // of which DOTween does.
            TweenerCore<Vector3, Path, PathOptions> t = DOTween.ApplyTo(PathPlugin.Instance, () => target.localPosition, x => target.localPosition = x, new Path(pathType, path, resolution), duration);
            t.plugOptions.mode = pathMode;
            t.plugOptions.useLocalPosition = true;
            t.plugOptions.parent = target.parent;
            t.target = target;
            return t;
        }
    }
}
