/*
 * Keeps reusable Unity objects in one pool per prefab name, each with its own "[Pool]<name>"
 * container under the given parent. Created objects are renamed to their prefab name, and
 * PutObject uses that name to find the pool, so a renamed object lands in a new pool. Each object
 * gets a DespawnAction that returns it here. OnPoolExit and OnPoolEnter run as it leaves and
 * enters. An active pool toggles each object; otherwise the whole parent is switched off.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

/// <summary>
/// Contains pool of UnityEngine.Object's. All new created items will be added to poolParent as child object
/// </summary>
/// <typeparam name="T">Must be inherited from UnityEngine.Object and from IUnityPoolable interface</typeparam>
public class UnityPool<T> where T : UnityEngine.Object, IUnityPoolable
{
	/// <summary>
	/// Keyed by prefab name; _objParents uses the same keys for the container transforms.
	/// </summary>
	private readonly Dictionary<string, Pool<T>> _objectPools;
	private readonly Func<string, T> _objectGenerator;
	private readonly Dictionary<string, Transform> _objParents;
	private readonly Transform _poolParent;
	private readonly bool _active;

	/// <summary>
	/// Pool for T objects. 
	/// </summary>
	/// <param name="objGenerator">Creates T object</param>
	/// <param name="parent">Objects container(cannot be null).</param>
	public UnityPool(Func<string, T> objGenerator, Transform parent, bool activePool = false)
	{
		if (objGenerator == null)
		{
			throw new ArgumentNullException();
		}

		_objectPools = new Dictionary<string, Pool<T>>();
		_objParents = new Dictionary<string, Transform>();
		_objectGenerator = objGenerator;
		_poolParent = parent;
		_active = activePool;

		// In a non-active pool the parent itself is disabled, which hides every pooled object
		// beneath it.
		_poolParent.gameObject.SetActive(_active);
	}

	/// <summary>
	/// Precache items
	/// </summary>
	/// <param name="prefabName">Must be the same name as GetObject(...) request</param>
	/// <param name="count">number of items</param>
	public void Precache(string prefabName, int count)
	{
		if (!_objectPools.ContainsKey(prefabName))
		{
			CreateNewPool(prefabName);
		}

		for (int i = 0; i < count; ++i)
		{
			_objectPools[prefabName].PutObject(CreateNewObject(prefabName));
		}
	}

	/// <summary>
	/// request for an object
	/// </summary>
	/// <param name="prefabName">prefab name</param>
	public T GetObject(string prefabName)
	{
		if (!_objectPools.ContainsKey(prefabName))
		{
			CreateNewPool(prefabName);
		}

		// An empty pool creates a fresh object instead of failing. The object stays under its pool
		// container, so the caller decides where it goes.
		T obj = _objectPools[prefabName].IsEmpty
			? CreateNewObject(prefabName)
			: _objectPools[prefabName].GetObject();

		if(_active)
		{
			obj.gameObject.SetActive(true);
		}

		obj.OnPoolExit();
		return obj;
	}

	/// <summary>
	/// Puts object back to pool for future user
	/// </summary>
	/// <param name="item">item to put back to pool</param>
	public void PutObject(T item)
	{
		// An object whose name matches no pool gets a new pool and container of its own.
		if (!_objectPools.ContainsKey(item.gameObject.name))
		{
			CreateNewPool(item.gameObject.name);
		}
        if(_active)
        {
            item.gameObject.SetActive(false);
        }
		item.gameObject.transform.SetParent(_objParents[item.gameObject.name]);
		_objectPools[item.gameObject.name].PutObject(item);
        item.OnPoolEnter();
    }

	private T CreateNewObject(string prefabName)
	{
		T obj = _objectPools[prefabName].ObjectGenerator.Invoke();
		obj.gameObject.name = prefabName;
		if (_active)
		{
			obj.gameObject.SetActive(false);
		}

		obj.gameObject.transform.SetParent(_objParents[prefabName]);
		obj.DespawnAction = () =>
		{
			PutObject(obj);
		};
		return obj;
	}

	private void CreateNewPool(string prefabName)
	{
		// The closure captures prefabName, so the shared generator is always called with this
		// pool's name. Add throws on a repeated name, which is why callers check ContainsKey
		// first.
		_objectPools.Add(prefabName, new Pool<T>(() => { return _objectGenerator.Invoke(prefabName); }));
		Transform cont = new GameObject("[Pool]" + prefabName).transform;
		cont.SetParent(_poolParent);
		_objParents.Add(prefabName, cont);
	}

	private void Clear()
	{
		foreach (var v in _objectPools.Keys)
		{
			foreach (var obj in _objectPools[v].GetObjectReferences())
			{
				UnityEngine.Object.Destroy(obj);

			}

			_objectPools[v].Clear();
		}

		_objectPools.Clear();

		foreach (var v in _objParents.Values)
		{
			UnityEngine.Object.Destroy(v);
		}

		_objParents.Clear();
	}
}
