/*
 * Plays DOTween animations by id on a set of target objects. Awake caches every DOTweenAnimation
 * on the targets, so IsAnimationPlaying can check whether any tween with the given id is running.
 * PlayAnimation restarts the tweens with that id on each target.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;

public class UITweenElementAnimation : MonoBehaviour
{
    public string animName;
    public GameObject[] goTargets;

    private readonly List<DOTweenAnimation> _tweenAnimations = new List<DOTweenAnimation>();

    private void Awake()
    {
        ForEachTarget(x => { _tweenAnimations.AddRange(x.GetComponents<DOTweenAnimation>()); });
    }

    public void PlayAnimation(string animName)
    {
        ForEachTarget(x => DOTween.Restart(x, animName));
    }

    public bool IsAnimationPlaying(string animName)
    {
        // The id must match exactly, and the tween must be running; a finished tween does not
        // count.
        return _tweenAnimations.Any(x => animName.Equals(x.id) && x.tween.IsPlaying());
    }

    private void ForEachTarget(Action<GameObject> action)
    {
        for (int i = 0; i < goTargets.Length; i++)
        {
            action.Invoke(goTargets[i]);
        }
    }

}
