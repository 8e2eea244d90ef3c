/*
 * Building animations are ScriptableObject templates. Given a CachedGameObject, a template resets
 * it to a starting pose and builds a paused IBuildingAnimation that is played later. Tween
 * templates use DOTween to move, rotate, scale or recolour: toward a target for To, or otherwise
 * from the target back to the captured start values. The particle template instantiates particles
 * after a delay. durationMultiplier scales delays and durations, while CalculateDuration reports
 * the unscaled length, which callers multiply.
 */
using UnityEngine;
using DG.Tweening;

public interface IBuildingAnimation
{
    void Play();
}

public class BuildingPSEmitter : IBuildingAnimation
{
    ParticleSystem _ps;
    InstantiateParticles _ips;
    float _delay;
    public BuildingPSEmitter(InstantiateParticles ps, float delay)
    {
        _ips = ps;
        _delay = delay;
    }
    public void Play()
    {
        // Without an InstantiateParticles, Play does nothing.
        if (_ips == null)
            return;

        // The scaled delay counts from the moment Play is called.
        InvokeHelper.Invoke(() =>
        {
            _ips.InstantiateAllAsChild();
        }, _delay);
    }
}

public class BuildingTweener : IBuildingAnimation
{
    Tween _tween;

    public BuildingTweener(Tween tween)
    {
        _tween = tween;
    }

    /// <summary>
    /// Resumes the tween that TweenScriptableAnimation created paused.
    /// </summary>
    public void Play()
    {
        _tween.Play();
    }
}

public abstract class ScriptableAnimation : ScriptableObject
{
    /// <summary>
    /// Sets the object to the pose its tween starts from; callers run it before CreateAnimation.
    /// </summary>
    public abstract void Reset(CachedGameObject cgo);
    public abstract IBuildingAnimation CreateAnimation(CachedGameObject cgo, float durationMultiplier = 1);
    public abstract float CalculateDuration();
}

[CreateAssetMenu(fileName = "PSEmitter", menuName = "Scriptable Objects/Building Animations/Particle System Emitter")]
public class ScriptablePSAnimation : ScriptableAnimation
{
    [SerializeField]
    private float _delay;

    public override IBuildingAnimation CreateAnimation(CachedGameObject cgo, float durationMultiplier = 1)
    {
        return new BuildingPSEmitter(cgo.iParticleSystem, _delay * durationMultiplier);
    }

    /// <summary>
    /// Only the delay counts, since instantiation happens at once.
    /// </summary>
    public override float CalculateDuration()
    {
        return _delay;
    }

    public override void Reset(CachedGameObject cgo)
    {

    }
}

public abstract class TweenScriptableAnimation : ScriptableAnimation
{
    [SerializeField]
    private float _delay;

    [SerializeField]
    protected float _duration;

    [SerializeField]
    private Ease _ease;

    [SerializeField]
    private AnimationCurve _easeCurve = new AnimationCurve(new Keyframe[]{new Keyframe(0,0), new Keyframe(1,1)});

	protected abstract DG.Tweening.Tween CreateTween(CachedGameObject cgo, float durationMultiplier = 1);

	public override IBuildingAnimation CreateAnimation(CachedGameObject cgo, float durationMultiplier = 1)
    {
        Tween tween = CreateTween(cgo, durationMultiplier);
        // Delay and duration both scale: delay 0.2, duration 0.5 and multiplier 2 give 0.4 and
        // then 1.0.
        tween.SetDelay(_delay * durationMultiplier);
		tween.SetEase(_ease, _easeCurve);
		// Paused so nothing moves until BuildingTweener.Play, which lets the caller schedule the
		// start.
		tween.Pause();
        return new BuildingTweener(tween);
    }

    public override float CalculateDuration()
    {
        // Unscaled, e.g. 0.2 + 0.5 = 0.7; BuildingTemplateTransitionAnimation multiplies this by
        // its largest duration multiplier.
        return _delay + _duration;
    }
}

[CreateAssetMenuAttribute(fileName = "TweenColor", menuName = "Scriptable Objects/Building Animations/Tween Color")]
public class TweenColorScriptableAnimation : TweenScriptableAnimation
{
	[SerializeField]
	private Color _color;

	[SerializeField]
	private MovementType _movementType;

	protected override DG.Tweening.Tween CreateTween(CachedGameObject cgo, float durationMultiplier = 1)
	{
        // For To, the colour goes from the start colour to _color; otherwise it goes from _color
        // back to the start colour, matching Reset.
        if (_movementType == MovementType.To)
        {
		  return cgo.spriteRenderer.DOColor(_color, _duration * durationMultiplier);
        }
        else
        {
            return cgo.spriteRenderer.DOColor(cgo.startColor, _duration * durationMultiplier);
        }
	}

	public override void Reset(CachedGameObject cgo)
	{
		if (_movementType == MovementType.To)
		{
            // Without a sprite renderer this logs the error and the object's full path, then
            // returns with the colour unchanged.
            if (cgo == null || cgo.spriteRenderer == null)
            {
                Debug.LogError("cgo.spriteRenderer == null");
                if (cgo != null && cgo.gameObject != null)
                {
                    Debug.LogError(AppUtils.GetFullPathGameObject(cgo.gameObject));
                }
                return;
            }
            cgo.spriteRenderer.color = cgo.startColor;
        }
        else
            cgo.spriteRenderer.color = _color;
	}
}

[CreateAssetMenu(fileName = "TweenMove", menuName = "Scriptable Objects/Building Animations/Tween Move")]
public class TweenMoveScriptableAnimation : TweenScriptableAnimation
{
	[SerializeField]
	private Vector3 _offset;

	[SerializeField]
	private MovementType _movementType;

    protected override DG.Tweening.Tween CreateTween(CachedGameObject cgo, float durationMultiplier = 1)
	{		
        // For To, the object moves from startPosition to startPosition + _offset; otherwise it
        // moves the reverse way. An offset of (0,1,0) rises or drops one unit.
        if (_movementType == MovementType.To)
        {
            return cgo.gameObject.transform.DOLocalMove(cgo.startPosition + _offset, _duration * durationMultiplier);
        }
        else
        {
            return cgo.gameObject.transform.DOLocalMove(cgo.startPosition, _duration * durationMultiplier);
        }
	}

	public override void Reset(CachedGameObject cgo)
	{
		if (_movementType == MovementType.To)
        {
            cgo.gameObject.transform.localPosition = cgo.startPosition;
        }
        else
        {
            cgo.gameObject.transform.localPosition = cgo.startPosition + _offset;
        }
	}
}

[CreateAssetMenu(fileName = "TweenRotate", menuName = "Scriptable Objects/Building Animations/Tween Rotate")]
public class TweenRotateScriptableAnimation : TweenScriptableAnimation
{
	[SerializeField]
	private Vector3 _rotation;

	[SerializeField]
	private MovementType _movementType;

    [SerializeField]
    private RotateMode _rotateMode;

    protected override DG.Tweening.Tween CreateTween(CachedGameObject cgo, float durationMultiplier = 1)
	{		
        // _rotation and localRotation are Euler angles; _rotateMode tells DOTween how to
        // interpolate them.
        if (_movementType == MovementType.To)
        {
              return cgo.gameObject.transform.DOLocalRotate(_rotation, _duration * durationMultiplier, _rotateMode);
        }
        else
        {
            return cgo.gameObject.transform.DOLocalRotate(cgo.localRotation, _duration * durationMultiplier, _rotateMode);
        }
    
	}

	public override void Reset(CachedGameObject cgo)
	{
		if (_movementType == MovementType.To)
        {
            cgo.gameObject.transform.localRotation = Quaternion.Euler(cgo.localRotation);
        }
        else
        {
            cgo.gameObject.transform.localRotation = Quaternion.Euler(_rotation);
        }
	}
}

[CreateAssetMenu(fileName = "TweenScale", menuName = "Scriptable Objects/Building Animations/Tween Scale")]
public class TweenScaleScriptableAnimation : TweenScriptableAnimation
{
	[SerializeField]
	private MovementType _movementType;

    [SerializeField]
    private float multiplierScale = 1;

    protected override DG.Tweening.Tween CreateTween(CachedGameObject cgo, float durationMultiplier = 1)
	{
        // The target is the current scale times multiplierScale; after the To Reset that equals
        // startScale times multiplierScale, so (2,2,2) × 0.5 = (1,1,1).
        var lsToSmall = cgo.gameObject.transform.localScale * multiplierScale;
		if (_movementType == MovementType.To)
		{
		    return cgo.gameObject.transform.DOScale(lsToSmall, _duration * durationMultiplier);
		}
		else
		{
		    return cgo.gameObject.transform.DOScale(cgo.startScale, _duration * durationMultiplier);
		}
	}

	public override void Reset(CachedGameObject cgo)
	{
	    // For the non-To case, the object starts at the multiplied scale and tweens back to
	    // startScale.
	    var lsToSmall = cgo.startScale * multiplierScale;
		if (_movementType == MovementType.To)
		{
			cgo.gameObject.transform.localScale = cgo.startScale;
		}
		else
        {
            cgo.gameObject.transform.localScale = lsToSmall;      
        }
	}
}

[CreateAssetMenu(fileName = "TweenThreeAxisScale", menuName = "Scriptable Objects/Building Animations/Tween ThreeAxisScale")]
public class TweenThreeAxisScaleScriptableAnimation : TweenScriptableAnimation
{
    [SerializeField]
    private Vector3 _scale;

    [SerializeField]
    private MovementType _movementType;

    protected override DG.Tweening.Tween CreateTween(CachedGameObject cgo, float durationMultiplier = 1)
    {
		if (_movementType == MovementType.To)
		{
            // Uses an absolute target scale that doesn't depend on startScale.
            return cgo.gameObject.transform.DOScale(_scale, _duration * durationMultiplier);
        }
        else
        {
            return cgo.gameObject.transform.DOScale(cgo.startScale, _duration * durationMultiplier);
        }
    }

    public override void Reset(CachedGameObject cgo)
    {
        var lsToSmall = _scale;
        if (_movementType == MovementType.To)
        {
            cgo.gameObject.transform.localScale = cgo.startScale;
        }
        else
        {
            cgo.gameObject.transform.localScale = lsToSmall;
        }
    }
}
