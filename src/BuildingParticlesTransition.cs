/*
 * Activates its GameObject first, then plays one particle system, which would not play while
 * inactive.
 */
using UnityEngine;


public class BuildingParticlesTransition : BuildingTransitionAnimation
{
    public ParticleSystem targetParticleSystem;

    public override void PlayAnimation()
    {
        gameObject.SetActive(true);
        targetParticleSystem.Play();
    }
}
