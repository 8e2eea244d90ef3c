/*
 * Base trigger component whose enter and exit hooks do nothing until a subclass overrides them.
 */
using UnityEngine;

public class TriggeredObject : MonoBehaviour
{
    protected virtual void OnTriggerEnter(Collider other)
    {
    }

    protected virtual void OnTriggerExit(Collider other)
    {
    }
}
