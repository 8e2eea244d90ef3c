/*
 * Destroys its GameObject ttl seconds after Start runs.
 */
using UnityEngine;

public class TimeToLive : MonoBehaviour
{
    public float ttl;

    void Start()
    {
        Destroy(gameObject, ttl);
    }
}
