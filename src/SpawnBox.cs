/*
 * Forwards animation events: one raises OnComplete, the other destroys this object.
 */
using System;
using UnityEngine;

public class SpawnBox : MonoBehaviour
{
    public event Action OnComplete;

    public void OnCompleteAnimationEvent()
    {
        EventHelper.SafeCall(OnComplete);
    }

    public void OnDestroyAnimationEvent()
    {
        Destroy(gameObject);
    }
}
