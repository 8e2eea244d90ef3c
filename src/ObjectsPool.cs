/*
 * Reuses instances of one Unity component template. Pop hands out a stored instance, or clones the
 * template when the stack is empty. Push returns instances for later reuse in last-in, first-out
 * order.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObjectsPool<T> where T : Component
{
	private Stack<T> _pool = new Stack<T>();

	private T _template;

	private Transform _root;

	public ObjectsPool(T baseObject)
	{
		_template = baseObject;
	}

	public ObjectsPool(T baseObject, Transform rootTransform)
	{
		_root = rootTransform;
		_template = baseObject;
	}

	public T Pop()
	{
		if (_pool.Count == 0)
		{
			AddObjectToPool();
		}
		return _pool.Pop();
	}

	public void Push(T obj)
	{
		_pool.Push(obj);
	}

	private void AddObjectToPool()
	{
		T val = Object.Instantiate(_template);
		// Unity's bool conversion is false for a null or destroyed root, so clones then stay
		// unparented; passing false to SetParent keeps their local position and scale.
		if ((bool)_root)
		{
			val.transform.SetParent(_root, false);
		}
		_pool.Push(val);
	}
}
