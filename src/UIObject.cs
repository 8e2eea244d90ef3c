/*
 * Generic view base holding one data Origin. Setting Origin calls the OnOriginSet hook, which
 * subclasses override to redraw.
 */
using UnityEngine;

public class UIObject<T>: MonoBehaviour, IPoolableObject
{
    private T _origin;
    public T Origin 
    {
        get => _origin; 
        set
        {
            _origin = value;
            OnOriginSet();
        } 
    }
    
    public void InitPool() {}

    public virtual void Reset()
    {
        // This bypasses the setter, so OnOriginSet is not called when the origin is cleared.
        _origin = default;
    }

    protected virtual void OnOriginSet()
    {

    }
}
