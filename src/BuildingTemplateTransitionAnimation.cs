/*
 * Plays a staggered building transition. Every template animation is applied to each cached
 * object; one object's animations start together, and each following object starts a delay later.
 * Curves over the object index can shape the start gaps and duration multipliers. CachedGameObject
 * stores the start pose that templates reset to. An optional other animation's total duration
 * delays everything, and CalculateDuration returns the matching total for chaining.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using System;

/// <summary>
/// Start pose of one animated object, filled by CreateCachedGameObject and read by the templates'
/// Reset and tween targets.
/// </summary>
[Serializable]
public class CachedGameObject
{
    public GameObject gameObject;
	
    public Vector3 startPosition;
    public Vector3 startScale;
    public SpriteRenderer spriteRenderer;
    public Color startColor;
    public Vector3 localRotation;
    public ParticleSystem particleSystem;
    public InstantiateParticles iParticleSystem;
}

public class BuildingTemplateTransitionAnimation : BuildingTransitionAnimation
{
    [SerializeField]
    private float _delay;

    [Header("Delay curves:")]
    [SerializeField]
    private bool _useDelayControlCurve;
    [SerializeField]
    private AnimationCurve _delayControlCurve;


    [Header("Duration curves:")]
    [SerializeField]
    private bool _useDurationControlCurve;
    [SerializeField]
    private AnimationCurve _durationControlCurve;

    [Header("Objects & Animations:")]
    [SerializeField]
    private GameObject[] _gameObjects;
    [SerializeField]
    private CachedGameObject[] _cachedGameObjects;
    [SerializeField]
    private ScriptableAnimation[] _templateAnimations;

    private List<IBuildingAnimation> _anims = new List<IBuildingAnimation>();

    [Header("Additional:")]

    [SerializeField]
    private bool _disableOnComplete;

    [SerializeField]
    private BuildingTemplateTransitionAnimation _waitForOther;

    public override void PlayAnimation()
    {
        gameObject.SetActive(true);

        _anims.Clear();
        // The sequence starts after _waitForOther's full duration, or at 0 without one.
        var globalDelay = GetGlobalDelay();
        for (int i = 0; i < _cachedGameObjects.Length; i++)
        {
            var cgo = _cachedGameObjects[i];
            for (int j = 0; j < _templateAnimations.Length; j++)
            {
                // Reset runs before the tween is built, so the tween starts from the reset pose.
                var anim = CreateAnimationAndReset(cgo, _templateAnimations[j], EvaluateDurationMultiplier(i));
                _anims.Add(anim);
                var animCopy = anim;
                InvokeHelper.Invoke(() =>
                {
                    animCopy.Play();
                }, globalDelay);
            }
            // Example: _delay 0.1, no curve, three objects and no wait give start times 0, 0.1 and
            // 0.2.
            globalDelay += EvaluateDelayValue(i);
        }

        if (_disableOnComplete)
        {
            // Disabling waits for the wait delay plus this animation's own duration.
            InvokeHelper.Invoke(() =>
            {
                gameObject.SetActive(false);
            }, (CalculateDuration() + GetGlobalDelay()));
        }
    }

    /// <summary>
    /// Adds the gaps before the last object to the longest object run. For example, three objects,
    /// _delay 0.1, multiplier 1 and templates of 0.5 and 0.3 give 0.2 + 0.5 = 0.7. At least one
    /// template is needed, since Max throws on an empty sequence.
    /// </summary>
    public float CalculateDuration()
    {
        float result = 0;

        for (int i = 0; i < _cachedGameObjects.Length - 1; i++)
        {
            result += EvaluateDelayValue(i);
        }

        float maxAnimationLength = 0;
        for (int i = 0; i < _cachedGameObjects.Length; i++)
        {
            maxAnimationLength = System.Math.Max(maxAnimationLength, EvaluateDurationMultiplier(i));
        }

        result += maxAnimationLength
                * _templateAnimations.Max(x => x.CalculateDuration());


        return result;
    }

    float GetGlobalDelay()
    {
        return _waitForOther == null ? 0 : _waitForOther.CalculateDuration();
    }

    /// <summary>
    /// Editor context-menu command that rebuilds the cache from _gameObjects.
    /// </summary>
    [ContextMenu("Fill Cached Game Objects")]
	public void CreateCachedGameObjects()
	{
		_cachedGameObjects = _gameObjects.Select(x => CreateCachedGameObject(x)).ToArray();
	}

	private CachedGameObject CreateCachedGameObject(GameObject go)
	{
		var cgo = new CachedGameObject
		{
			gameObject = go,
			startPosition = go.transform.localPosition,
			startScale = go.transform.localScale,
			spriteRenderer = go.GetComponent<SpriteRenderer>()            
		};
		if (cgo.spriteRenderer != null)
			cgo.startColor = cgo.spriteRenderer.color;

        cgo.iParticleSystem = go.GetComponentInChildren<InstantiateParticles>();

        return cgo;
	}

    private IBuildingAnimation CreateAnimationAndReset(CachedGameObject go, ScriptableAnimation tmplAnimation, float durationMultiplier)
    {
        tmplAnimation.Reset(go);
        var anim = tmplAnimation.CreateAnimation(go, durationMultiplier);
        return anim;
    }

    float EvaluateDelayValue(int index)
    {
        if (_useDelayControlCurve)
        {
            // The curve input spans 0..n-2, the gaps summed by CalculateDuration; with 5 objects,
            // indices 0..3 map to 0, 1/3, 2/3 and 1.
            return _delay * _delayControlCurve.Evaluate(index / Mathf.Max(1.0f, _cachedGameObjects.Length - 2.0f));
        }
        else
        {
            return _delay;
        }
    }

    float EvaluateDurationMultiplier(int index)
    {
        if (_useDurationControlCurve)
        {
            // The curve input spans 0..n-1, so the last object samples 1 and a single object
            // samples 0.
            return _durationControlCurve.Evaluate(index / Mathf.Max(1.0f, _cachedGameObjects.Length - 1.0f));
        }
        else
        {
            return 1;
        }
    }


}
