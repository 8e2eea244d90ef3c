/*
 * Plays one AnimationClip through the experimental Playables API on this object's Animator, adding
 * an Animator if none exists.
 */
using UnityEngine;
using UnityEngine.Experimental.Director;

public class BuildingTransitionPlayable : BuildingTransitionAnimation
{
    public AnimationClip clip;

    public override void PlayAnimation()
    {
        AnimationClipPlayable playable = AnimationClipPlayable.Create(clip);

        var animator = gameObject.GetComponent<Animator>();
        if (animator == null)
            animator = gameObject.AddComponent<Animator>();
        // Root motion lets the clip move the building's transform.
        animator.applyRootMotion = true;
        animator.Play(playable);
    }
}
