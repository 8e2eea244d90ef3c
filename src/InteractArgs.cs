/*
 * Argument objects for interactions: a base holding the source object and pointer data, plus
 * subclasses that add a click or press duration.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class InteractArgs
{
    public InteractArgs(GameObject source)
    {
        Source = source;
    }

    /// <summary>
    /// Source is set only by the constructor, while PointerData can be assigned later.
    /// </summary>
    public GameObject Source { get; private set; }
    public PointerEventData PointerData { get; set; }
}

public class InteractClickArgs : InteractArgs
{
    public InteractClickArgs(GameObject source) :
        base(source)
    {
    }

    public float ClickDuration { get; set; }
}

public class InteractPressArgs : InteractArgs
{
    public InteractPressArgs(GameObject source) :
        base(source)
    {
    }

    public float PressDuration { get; set; }
}
