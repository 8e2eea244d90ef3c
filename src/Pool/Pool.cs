/*
 * Idle pooled objects grouped by key, holding at most maxCount objects in all. Push stores an
 * object under its group and calls its OnPush; when the pool is full the object gets FailedPush
 * instead. Pop takes the most recently pushed object of a group (or of any group, by type or by a
 * comparer), calls its Create so it is ready for use, and returns null when nothing matches.
 */
using System.Collections.Generic;

namespace Pool
{
	public class Pool<TKey, TValue> where TValue : class, IPoolObject<TKey>
	{
		public delegate bool Compare<T>(T value) where T : TValue;

		private readonly Dictionary<TKey, List<TValue>> _groups = new Dictionary<TKey, List<TValue>>();
		private readonly int _maxCount;
		private int _count;

		public Pool(int maxCount)
		{
			_maxCount = maxCount;
		}

		public bool CanPush()
		{
			return _count < _maxCount;
		}

		public bool Push(TKey groupKey, TValue value)
		{
			if (!CanPush())
			{
				value.FailedPush();
				return false;
			}

			List<TValue> group;
			if (!_groups.TryGetValue(groupKey, out group))
			{
				group = new List<TValue>();
				_groups.Add(groupKey, group);
			}

			group.Add(value);
			_count++;
			value.OnPush();
			return true;
		}

		public T Pop<T>(TKey groupKey) where T : class, TValue
		{
			List<TValue> group;
			if (!_groups.TryGetValue(groupKey, out group))
			{
				return null;
			}

			for (int i = group.Count - 1; i >= 0; i--)
			{
				T value = group[i] as T;
				if (value != null)
				{
					return Take(group, i, value);
				}
			}

			return null;
		}

		public T Pop<T>() where T : class, TValue
		{
			return Pop<T>(x => true);
		}

		public T Pop<T>(Compare<T> comparer) where T : class, TValue
		{
			foreach (List<TValue> group in _groups.Values)
			{
				for (int i = group.Count - 1; i >= 0; i--)
				{
					T value = group[i] as T;
					if (value != null && comparer(value))
					{
						return Take(group, i, value);
					}
				}
			}

			return null;
		}

		public bool Contains(TKey groupKey)
		{
			List<TValue> group;
			return _groups.TryGetValue(groupKey, out group) && group.Count > 0;
		}

		public void Clear()
		{
			_groups.Clear();
			_count = 0;
		}

		private T Take<T>(List<TValue> group, int index, T value) where T : class, TValue
		{
			group.RemoveAt(index);
			_count--;
			value.Create();
			return value;
		}
	}
}
