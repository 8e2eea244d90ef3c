// Stand-in for DOTween Pro's DOTweenAnimation component (and DG.Tweening.Core.DOTweenAnimationType): an animation
// set up in the inspector. It keeps its values, builds its tween in Awake (target: its GameObject, id: its id), plays it
// at once when autoPlay is on, fires onStart / onComplete, and answers DOPlayById, DORestartById and DOComplete.
// Move, LocalMove, Rotate, LocalRotate, Scale, PunchScale and UIWidthHeight are tweened here; Color and Fade in the
// partial files for UI, sprites and TextMeshPro; any other type (or None, a blank component) becomes an empty tween
// lasting its duration, so callers always find a tween that runs and ends. A killed tween stays referenced (it no
// longer plays) rather than turning null.
using System;
using DG.Tweening.Core;
using UnityEngine;
using UnityEngine.Events;

namespace DG.Tweening.Core
{
    public enum DOTweenAnimationType
    {
        None,
        Move,
        LocalMove,
        Rotate,
        LocalRotate,
        Scale,
        Color,
        Fade,
        Text,
        PunchPosition,
        PunchRotation,
        PunchScale,
        ShakePosition,
        ShakeRotation,
        ShakeScale,
        CameraAspect,
        CameraBackgroundColor,
        CameraFieldOfView,
        CameraOrthoSize,
        CameraPixelRect,
        CameraRect,
        UIWidthHeight
    }
}

namespace DG.Tweening
{
    public partial class DOTweenAnimation : MonoBehaviour
    {
        public float delay;
        public float duration = 1f;
        public Ease easeType = Ease.OutQuad;
        public AnimationCurve easeCurve;
        public LoopType loopType = LoopType.Restart;
        public int loops = 1;
        public string id = "";
        public bool isRelative;
        public bool isIndependentUpdate;
        public bool autoKill = true;
        public bool autoPlay = true;
        public Component target;
        public DOTweenAnimationType animationType;
        public float endValueFloat;
        public Vector3 endValueV3;
        public Vector2 endValueV2;
        public Color endValueColor = new Color(1f, 1f, 1f, 1f);
        public bool optionalBool0;
        public float optionalFloat0;
        public int optionalInt0;
        public RotateMode optionalRotationMode;
        public UnityEvent onStart = new UnityEvent();
        public UnityEvent onComplete = new UnityEvent();

        [NonSerialized]
        public Tween tween;

        [NonSerialized]
        private string _createdWith;

        private void Awake()
        {
            CreateTween();
        }

        // Values set after Awake (a component added and then filled in by code) are taken up before the first frame.
        private void Start()
        {
            if (tween != null && tween.active && !tween.playedOnce && !tween.startupDone && _createdWith != Settings())
            {
                TweenManager.Despawn(tween);
                CreateTween();
            }
        }

        private void OnDestroy()
        {
            if (tween != null && tween.active)
            {
                TweenManager.Despawn(tween);
            }
        }

        public void DOPlayById(string id)
        {
            TweenManager.Filtered(gameObject, id, TweenManager.Play);
        }

        public void DORestartById(string id)
        {
            TweenManager.Filtered(gameObject, id, t => TweenManager.Restart(t, true));
        }

        public void DOComplete()
        {
            TweenManager.Filtered(gameObject, null, t => TweenManager.Complete(t, false));
        }

        private string Settings()
        {
            return string.Join("|", id, animationType, duration, delay, loops, loopType, easeType, autoKill, autoPlay, isRelative,
                isIndependentUpdate, endValueFloat, endValueV3.x, endValueV3.y, endValueV3.z, endValueV2.x, endValueV2.y,
                endValueColor.r, endValueColor.g, endValueColor.b, endValueColor.a, optionalBool0, target == null ? 0 : System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(target));
        }

        private void CreateTween()
        {
            _createdWith = Settings();
            Tween t = null;
            Component tweenTarget = target != null ? target : transform;
            Transform tr = tweenTarget as Transform ?? tweenTarget.transform;
            switch (animationType)
            {
                case DOTweenAnimationType.Move:
                {
                    RectTransform rt = tr as RectTransform;
                    if (rt != null)
                    {
                        t = DOTween.To(() => rt.anchoredPosition, x => rt.anchoredPosition = x, new Vector2(endValueV3.x, endValueV3.y), duration);
                    }
                    else
                    {
                        t = tr.DOMove(endValueV3, duration, optionalBool0);
                    }
                    break;
                }
                case DOTweenAnimationType.LocalMove:
                    t = tr.DOLocalMove(endValueV3, duration, optionalBool0);
                    break;
                case DOTweenAnimationType.Rotate:
                    t = tr.DORotate(endValueV3, duration, optionalRotationMode);
                    break;
                case DOTweenAnimationType.LocalRotate:
                    t = tr.DOLocalRotate(endValueV3, duration, optionalRotationMode);
                    break;
                case DOTweenAnimationType.Scale:
                    t = tr.DOScale(optionalBool0 ? new Vector3(endValueFloat, endValueFloat, endValueFloat) : endValueV3, duration);
                    break;
                case DOTweenAnimationType.PunchScale:
                    t = tr.DOPunchScale(endValueV3, duration, optionalInt0, optionalFloat0);
                    break;
                case DOTweenAnimationType.UIWidthHeight:
                {
                    RectTransform rt = tr as RectTransform;
                    if (rt != null)
                    {
                        Vector2 size = optionalBool0 ? new Vector2(endValueFloat, endValueFloat) : endValueV2;
                        t = DOTween.To(() => rt.sizeDelta, x => rt.sizeDelta = x, size, duration);
                    }
                    break;
                }
                // Only Image, CanvasGroup (Fade only), SpriteRenderer and TextMeshPro targets are
                // matched here. The real component also colors and fades UI Text, lights and
                // renderer materials. Those targets find nothing here, leave t null and get the
                // empty tween below.
                case DOTweenAnimationType.Color:
                case DOTweenAnimationType.Fade:
                    CreateUITween(ref t);
                    if (t == null)
                    {
                        CreateSpriteTween(ref t);
                    }
                    if (t == null)
                    {
                        CreateTMProTween(ref t);
                    }
                    break;
            }
            if (t == null)
            {
                float time = 0f;
                t = DOTween.To(() => time, x => time = x, duration, duration);
            }
            tween = t;
            t.target = gameObject;
            t.SetDelay(delay).SetLoops(loops);
            t.loopType = loopType;
            t.autoKill = autoKill;
            t.isRelative = isRelative;
            t.isIndependentUpdate = isIndependentUpdate;
            if (easeType == Ease.INTERNAL_Custom)
            {
                t.SetEase(easeCurve);
            }
            else
            {
                t.SetEase(easeType);
            }
            if (!string.IsNullOrEmpty(id))
            {
                t.id = id;
            }
            // The real component hooks onStart and onComplete only when their hasOnStart and
            // hasOnComplete flags are set in the inspector. This stub has no such flags and hooks
            // both whenever the events exist.
            UnityEvent startEvent = onStart;
            if (startEvent != null)
            {
                t.OnStart(() => startEvent.Invoke());
            }
            UnityEvent completeEvent = onComplete;
            if (completeEvent != null)
            {
                t.OnComplete(() => completeEvent.Invoke());
            }
            if (autoPlay)
            {
                t.Play();
            }
            else
            {
                t.Pause();
            }
        }

        // Color and Fade tweens for the target's kind of graphic; each is written in the file of the library it needs.
        partial void CreateUITween(ref Tween t);

        partial void CreateSpriteTween(ref Tween t);

        partial void CreateTMProTween(ref Tween t);

        private T FindTarget<T>() where T : Component
        {
            T found = target as T;
            return found != null ? found : GetComponent<T>();
        }
    }
}
