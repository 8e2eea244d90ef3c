/*
 * On enable, spawns the shared dust prefab as a child at this object's position.
 */
using UnityEngine;

public class ParticleTmpDust : MonoBehaviour
{
    private void OnEnable()
    {
        var part = Instantiate(MonoSingleton<ParticlesTmpStorage>.Instance.dust, transform.position,
            Quaternion.Euler(Vector3.zero), transform);
    }
}
