/*
 * A stack of idle objects of one kind, with the generator that makes a new one. UnityPool keeps
 * one per prefab name: it pops with GetObject while the pool is not empty, otherwise it creates
 * through ObjectGenerator, and PutObject stores an object back.
 */
using System;
using System.Collections.Generic;

public class Pool<T>
{
	private readonly Stack<T> _objects = new Stack<T>();

	public Pool(Func<T> objectGenerator)
	{
		if (objectGenerator == null)
		{
			throw new ArgumentNullException("objectGenerator");
		}

		ObjectGenerator = objectGenerator;
	}

	public Func<T> ObjectGenerator { get; private set; }

	public bool IsEmpty
	{
		get { return _objects.Count == 0; }
	}

	/// <summary>
	/// The last stored object, or a new one from the generator when the pool is empty.
	/// </summary>
	public T GetObject()
	{
		return _objects.Count > 0 ? _objects.Pop() : ObjectGenerator();
	}

	public void PutObject(T item)
	{
		_objects.Push(item);
	}

	public IEnumerable<T> GetObjectReferences()
	{
		return _objects.ToArray();
	}

	public void Clear()
	{
		_objects.Clear();
	}
}
