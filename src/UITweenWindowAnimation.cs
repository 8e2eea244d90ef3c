/*
 * Window animation driven by DOTween components on the target objects, using the ids "open" and
 * "close". Opening and closing restart the tweens with that id on every target and play the
 * matching sound. The immediate variants complete those tweens at once and fire their callbacks.
 * Awake caches every DOTweenAnimation on the targets, so playing can be checked across all of
 * them, and StopAnimation completes whichever tweens are running.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;

public class UITweenWindowAnimation : UIBaseWindowAnimation
{
	private const string OPEN_ANIMATION_NAME = "open";
	private const string CLOSE_ANIMATION_NAME = "close";

	public GameObject[] goTargets;

	private readonly List<DOTweenAnimation> _tweenAnimations = new List<DOTweenAnimation>();

	private void Awake()
	{
		ForEachTarget(x => { _tweenAnimations.AddRange(x.GetComponents<DOTweenAnimation>()); });
	}

	public override bool IsAnimationPlaying()
	{
		// True while any cached tween, open or close, is running.
		return _tweenAnimations.Any(x => x.tween.IsPlaying());
	}

	public override void PlayOpenAnimation()
	{
		ForEachTarget(x => DOTween.Restart(x, OPEN_ANIMATION_NAME));
		PlayOpenAudio();
	}

	public override void PlayCloseAnimation()
	{
		ForEachTarget(x => DOTween.Restart(x, CLOSE_ANIMATION_NAME));
		PlayCloseAudio();
	}

	public override void UpdateAnimation()
	{
	}

	public override void HideImmediately()
	{
		// Only close tweens are completed; any open tween that is running keeps playing.
		ForEachTarget(x => { CompleteAllCloseTweeners(x); });
	}

	public override void ShowImmediately()
	{
		ForEachTarget(x => { CompleteAllTweeners(x, OPEN_ANIMATION_NAME); });
	}

	private void CompleteAllTweeners(GameObject go, string animationName)
	{
		foreach (var tween in go.GetComponents<DOTweenAnimation>())
		{
			if (animationName.Equals(tween.id))
			{
				// Complete(true) jumps to the tween's end and also fires its callbacks.
				tween.tween.Complete(true);
			}
		}
	}

	private void CompleteAllCloseTweeners(GameObject go)
	{
		foreach (var tween in go.GetComponents<DOTweenAnimation>())
		{
			if (CLOSE_ANIMATION_NAME.Equals(tween.id))
			{
				tween.tween.Complete(true);
			}
		}
	}

	private void ForEachTarget(Action<GameObject> action)
	{
		for (int i = 0; i < goTargets.Length; i++)
		{
			action.Invoke(goTargets[i]);
		}
	}
    public override void StopAnimation()
    {
        foreach (var tween in _tweenAnimations.Where(x => x.tween.IsPlaying()))
        {
            tween.DOComplete();
        }
    }

}
