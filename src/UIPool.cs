/*
 * Reuses copies of one UI prefab held in two lists: idle, inactive items in _itemPool under a pool
 * parent, and handed-out items in _activedPool. The constructor creates startSize copies up front.
 * Get pops the last idle item, or makes a new one, then activates it and resets its scale and
 * local z. Destroy and the DestroyAll variants deactivate items, move them back, and call Reset.
 * Because UIPool is a struct, any copy shares the same lists and transforms, so items returned
 * through a copy still land in the shared lists.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public struct UIPool<T> where T : Component, IPoolableObject
{
    private readonly List<T> _itemPool;
    private List<T> _activedPool;
    /// <summary>
    /// Parent for idle items; when the caller supplies no parent object, a new one is created under
    /// UIMainController.Instance.poolContainer.
    /// </summary>
    private readonly Transform _poolParent;
    private Transform _baseTransform;
    private readonly T _baseObject;
    /// <summary>
    /// False only when the supplied parent object is the same transform as baseParent; items then
    /// stay under that transform and are only switched on and off.
    /// </summary>
    private bool _needChangeParent;

    /// <summary>
    /// Creates startSize clones immediately, each through Instantiate and so through InitPool; the
    /// default of 64 means 64 prefab clones at construction time.
    /// </summary>
    public UIPool(T baseObject, Transform baseParent, int startSize = 64, GameObject parentGameObjcet = null)
    {
        _baseTransform = baseParent;
        if (parentGameObjcet == null)
        {
            _poolParent = new GameObject(baseObject.name + "_PoolParent").transform;
            _poolParent.SetParent(UIMainController.Instance.poolContainer);
            _needChangeParent = true;
        }
        else
        {
            _needChangeParent = baseParent.GetInstanceID() != parentGameObjcet.transform.GetInstanceID();
            _poolParent = parentGameObjcet.transform;
        }

        _baseObject = baseObject;
        _itemPool = new List<T>(startSize);
        _activedPool = new List<T>();

        for (var i = 0; i < startSize; i++)
            Instantiate();
    }

    /// <summary>
    /// With async false this behaves exactly like the first constructor.
    /// </summary>
    public UIPool(T baseObject, Transform baseParent, int startSize, GameObject parentGameObjcet, bool async)
    {
        _baseTransform = baseParent;
        if (parentGameObjcet == null)
        {
            _poolParent = new GameObject(baseObject.name + "_PoolParent").transform;
            _poolParent.SetParent(UIMainController.Instance.poolContainer);
            _needChangeParent = true;
        }
        else
        {
            _needChangeParent = baseParent.GetInstanceID() != parentGameObjcet.transform.GetInstanceID();
            _poolParent = parentGameObjcet.transform;
        }

        _baseObject = baseObject;
        _itemPool = new List<T>(startSize);
        _activedPool = new List<T>();
        if (!async)
            for (var i = 0; i < startSize; i++)
                Instantiate();
        else
        {
            UIPool<T> iPool = this;

        }
    }

    /// <summary>
    /// Get passes notAddToPool true for an item it hands out at once, so that item goes to the
    /// active list instead of the idle list. Each clone starts inactive under the pool parent with
    /// unit scale before InitPool runs.
    /// </summary>
    public T Instantiate(bool notAddToPool = false)
    {
        var obj = UnityEngine.Object.Instantiate(_baseObject);
        obj.transform.SetParent(_poolParent);
        obj.gameObject.SetActive(false);
        obj.transform.localScale = Vector3.one;
        if (!notAddToPool)
            _itemPool.Add(obj);
        obj.InitPool();
        return obj;
    }

    public T Get(bool createWhenNoneLeft = true)
    {
        return Get(_baseTransform, createWhenNoneLeft);
    }

    public T Get(Transform cTransform, bool createWhenNoneLeft = true)
    {
        if (_itemPool == null)
        {
            Debug.LogError("Error: pool not created!");
            return null;
        }

        // Items are taken from the end, so RemoveAt shifts nothing and the pool acts as a stack:
        // the item returned most recently is reused first.
        if (_itemPool.Count > 0)
        {
            var toRemove = _itemPool[_itemPool.Count - 1];
            if (_needChangeParent)
            {
                toRemove.gameObject.transform.SetParent(cTransform);
            }
            toRemove.gameObject.SetActive(true);
            _itemPool.RemoveAt(_itemPool.Count - 1);
            _activedPool.Add(toRemove);
            // SetParent keeps the world transform by default, so scale and local z are reset
            // afterwards; a parent with a different scale or depth would otherwise leave the item
            // scaled or offset.
            toRemove.gameObject.transform.localScale = Vector3.one;
            var tempPos = toRemove.gameObject.transform.localPosition;
            tempPos.z = 0f;
            toRemove.gameObject.transform.localPosition = tempPos;
            return toRemove;
        }

        // With createWhenNoneLeft false, an empty pool returns null, so callers must check the
        // result.
        if (!createWhenNoneLeft)
            return null;

        var newObj = Instantiate(true);
        _activedPool.Add(newObj);
        if (_needChangeParent)
        {
            newObj.gameObject.transform.SetParent(cTransform);
        }
        newObj.gameObject.SetActive(true);
        newObj.gameObject.transform.localScale = Vector3.one;
        var tempNewPos = newObj.gameObject.transform.localPosition;
        tempNewPos.z = 0f;
        newObj.gameObject.transform.localPosition = tempNewPos;
        return newObj;
    }

    /// <summary>
    /// The item should come from this pool and be returned once; returning the same item twice adds
    /// it to _itemPool twice, and Get could then hand it to two callers.
    /// </summary>
    public void Destroy(T item)
    {
        if (item == null)
            return;
        if (_needChangeParent)
        {
            item.transform.SetParent(_poolParent);
            item.transform.localScale = Vector3.one;
        }
        item.gameObject.SetActive(false);
        _itemPool.Add(item);
        _activedPool.Remove(item);
        item.Reset();
    }

    /// <summary>
    /// Matches only an active item whose own GameObject is cTransform's GameObject, so it returns
    /// at most that one item; DestroyAllFrom matches by parent instead.
    /// </summary>
    public void DestroyAll(Transform cTransform)
    {
        if (_itemPool == null || _activedPool == null)
            return;

        // The loop runs backwards so that RemoveAt(i) never skips the element that follows.
        for (var i = _activedPool.Count - 1; i >= 0; i--)
        {
            var activedElement = _activedPool[i];
            if (activedElement.gameObject.GetInstanceID() != cTransform.gameObject.GetInstanceID())
                continue;
            if (_needChangeParent)
            {
                activedElement.transform.localScale = Vector3.one;
                activedElement.transform.SetParent(_poolParent);
            }
            activedElement.gameObject.SetActive(false);
            activedElement.Reset();
            _itemPool.Add(activedElement);
            _activedPool.RemoveAt(i);
        }
    }

    public void DestroyAllFrom(Transform cTransform)
    {
        if (_itemPool == null || _activedPool == null)
            return;

        var id = cTransform.gameObject.GetInstanceID();
        for (var i = _activedPool.Count - 1; i >= 0; i--)
        {
            var activedElement = _activedPool[i];
            // This compares the item's current parent; with _needChangeParent false, items never
            // leave the pool parent and match only when cTransform is that parent.
            if (activedElement.gameObject.transform.parent.GetInstanceID() != id)
                continue;

            if (_needChangeParent)
            {
                activedElement.transform.localScale = Vector3.one;
                activedElement.transform.SetParent(_poolParent);
            }
            activedElement.gameObject.SetActive(false);
            activedElement.Reset();
            _itemPool.Add(activedElement);
            _activedPool.RemoveAt(i);
        }
    }

    /// <summary>
    /// Returns every handed-out item to the pool, whatever its parent.
    /// </summary>
    public void DestroyAll()
    {
        if (_itemPool == null || _activedPool == null)
            return;

        for (var i = _activedPool.Count - 1; i >= 0; i--)

        {
            var activedElement = _activedPool[i];
            if (_needChangeParent)
            {
                activedElement.transform.localScale = Vector3.one;
                activedElement.transform.SetParent(_poolParent);
            }
            activedElement.gameObject.SetActive(false);
            activedElement.Reset();
            _itemPool.Add(activedElement);
            _activedPool.RemoveAt(i);
        }
    }

    /// <summary>
    /// Returns the live list, not a copy; iterating it with foreach while calling Destroy modifies
    /// it and makes the enumerator throw.
    /// </summary>
    public List<T> GetActived()
    {
        if (_activedPool == null)
            _activedPool = new List<T>();
        return _activedPool;
    }

}
