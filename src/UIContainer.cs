/*
 * Base for UI lists that create one element per origin object, parent it under elementsRoot and
 * track it in a dictionary under the string GetKey returns. Subclasses supply GetKey and may
 * replace GetInstance and DestroyInstance to change how elements are made and disposed of. Removal
 * by origin looks the element up by key and then follows the same path as removal by element.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public abstract class UIContainer<T, TOrigin> : MonoBehaviour where T : UIObject<TOrigin>
{
    public T elementTemplate;
    public RectTransform elementsRoot;
    public Canvas canvas;

    /// <summary>
    /// Holds one element per key, so a second origin with an existing key cannot be added.
    /// </summary>
    private Dictionary<string, T> _elements = new Dictionary<string, T>();

    /// <summary>
    /// The action must not add or remove elements, because changing a dictionary while enumerating
    /// it throws.
    /// </summary>
    public void Foreach(Action<T> action)
    {
        foreach (var element in _elements)
        {
            action(element.Value);
        }
    }

    public virtual int Count()
    {
        return _elements.Count();
    }

    protected virtual void Init(IEnumerable<TOrigin> origins)
    {
        foreach (var origin in origins)
        {
            Add(origin);
        }
    }

    protected virtual bool Contains(TOrigin origin)
    {
        return _elements.ContainsKey(GetKey(origin));
    }

    protected virtual T GetByOrigin(TOrigin origin)
    {
        if (_elements.ContainsKey(GetKey(origin)))
        {
            return _elements[GetKey(origin)];
        }

        return null;
    }

    public virtual Dictionary<string, T> GetAllItems()
    {
        return _elements;
    }

    protected virtual T Add(TOrigin origin)
    {
        var element = GetInstance(origin);
        element.gameObject.SetActive(true);
        // Passing false keeps the template's local layout instead of preserving its world position
        // under the new parent.
        element.transform.SetParent(elementsRoot, false);
        element.Origin = origin;
        // Origin is assigned only after parenting. Dictionary.Add throws on a duplicate key, and
        // by then the instance has already been created and parented.
        _elements.Add(GetKey(origin), element);

        return element;
    }

    protected virtual T GetInstance(TOrigin origin)
    {
        return Instantiate(elementTemplate.gameObject).GetComponent<T>();
    }

    public virtual void Remove(T uiObject)
    {
        // A null element, which GetByOrigin returns for an unknown origin, is ignored.
        if (null != uiObject)
        {
            _elements.Remove(GetKey(uiObject.Origin));
            DestroyInstance(uiObject);
        }
    }

    protected virtual void Remove(TOrigin origin)
    {
        Remove(GetByOrigin(origin));
    }

    protected abstract string GetKey(TOrigin origin);

    protected virtual void DestroyInstance(T uiObject)
    {
        Destroy(uiObject.gameObject);
    }

    protected virtual void Clear()
    {
        DestroyAllInstances();
        _elements.Clear();
    }

    /// <summary>
    /// Forgets every element without destroying its object.
    /// </summary>
    protected virtual void OnlyClear()
    {
        _elements.Clear();
    }

    protected virtual void DestroyAllInstances()
    {
        foreach (var child in _elements.Values)
        {
            // Destroy takes effect at the end of the frame, so the object is deactivated first to
            // hide it at once.
            child.gameObject.SetActive(false);
            Destroy(child.gameObject);
        }

        _elements.Clear();
    }

    public virtual bool IsEmpty()
    {
        return _elements.Count == 0;
    }

    public virtual KeyValuePair<string, T> FirstOrDefault()
    {
        return _elements.FirstOrDefault();
    }

    public virtual void AddToElemens(string originKey, T uiObject)
    {
        _elements.Add(originKey, uiObject);
    }

    public void RebuildCanvas()
    {
        // Toggling the canvas off and on makes Unity rebuild its layout and graphics.
        canvas.enabled = false;
        canvas.enabled = true;
    }
}
