/*
 * Restarts every assigned particle system each time the object is enabled, skipping empty or
 * destroyed entries.
 */
using UnityEngine;

public class BuildingParticles : MonoBehaviour
{
    public ParticleSystem[] particles;

    public void OnEnable()
    {
        for (int i = 0; i < particles.Length; i++)
        {
            var particle = particles[i];
            if (particle)
                particle.Play();
        }
    }
}
