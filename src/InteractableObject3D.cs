/*
 * Interactable that switches interaction on and off by enabling or disabling its required
 * BoxCollider, which Awake caches and makes a trigger.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class InteractableObject3D : BaseInteractableGameobject
{
    private BoxCollider _cachedCollider;

    protected void Awake()
    {
        _cachedCollider = GetComponent<BoxCollider>();
        _cachedCollider.isTrigger = true;
    }

    public override void EnableInteract()
    {
        // The check covers calls made before Awake has cached the collider or after it has been
        // destroyed.
        if (_cachedCollider)
        {
            _cachedCollider.enabled = true;
        }
    }

    public override void DisableInteract()
    {
        if (_cachedCollider)
        {
            _cachedCollider.enabled = false;
        }
    }
}
