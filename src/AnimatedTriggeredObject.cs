/*
 * Sets a bool animator parameter to true when a collider on one of the mask's layers enters this
 * trigger.
 */
using UnityEngine;

public class AnimatedTriggeredObject : TriggeredObject
{
    public Animator[] animators;
    public string boolValue;
    public LayerMask mask;

    protected override void OnTriggerEnter(Collider other)
    {
        base.OnTriggerEnter(other);
        if (!mask.Contains(other.gameObject.layer))
        {
            return;
        }

        foreach (var animator in animators)
        {
            // Animators that are not yet initialized are skipped and do not get the flag from this
            // entry.
            if (animator.isInitialized)
            {
                animator.SetBool(boolValue, true);
            }
        }
    }
}
