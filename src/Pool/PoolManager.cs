/*
 * Stores match-3 pieces and other PoolObjects by a string group key, with capacity
 * maxInstanceCount in the underlying Pool. PopOrCreate first pops an idle object of the prefab's
 * group and instantiates only when none is found. The first time a Chip of a group is created, the
 * values of its declared fields are captured into momentoObjects under the group name.
 * PoolObject.OnPush later passes that list to SetMomento, so a reused chip gets its fields back to
 * their freshly created values.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Reflection;
using Match3Engine;

namespace Pool
{
	public class PoolManager : SimpleMonoSingleton<PoolManager>
	{
		/// <summary>
		/// Read only in Awake and ResetPool, so a change made later takes effect at the next
		/// ResetPool.
		/// </summary>
		public int maxInstanceCount = 1024;
		protected Pool<string, PoolObject> poolManager;
		private bool _isThisObject;
		//save momento
		public Dictionary<string, List<object> > momentoObjects;


		// Use this for initialization
		protected virtual void Awake () {
			this.poolManager = new Pool<string, PoolObject>(this.maxInstanceCount);
			//save next object momento
			momentoObjects = new Dictionary<string, List<object>>();
		}

		/// <summary>
		/// Drops all pooled entries and snapshots and destroys every child, including objects that
		/// OnPush parked under this transform. Destroy is deferred to the end of the frame, so
		/// childCount stays fixed during the loop and every child is reached.
		/// </summary>
		public void ResetPool()
		{
			this.poolManager = new Pool<string, PoolObject>(this.maxInstanceCount);
			momentoObjects = new Dictionary<string, List<object>>();
			for (int i = 0; i < this.transform.childCount; i++) {
				Destroy(this.transform.GetChild(i).gameObject);
			}
		}

		public void FixedUpdate()
		{
		}

		public virtual bool CanPush()
		{
			return this.poolManager.CanPush();
		}

		public virtual bool Push(string groupKey, PoolObject poolObject)
		{
			return this.poolManager.Push(groupKey, poolObject);
		}
		
		public virtual T PopOrCreate<T>(T prefab) where T : PoolObject
		{
			return this.PopOrCreate<T>(prefab, Vector3.zero, Quaternion.identity);
		}
		
		public virtual T PopOrCreate<T>(T prefab, Vector3 position, Quaternion rotation) where T : PoolObject
		{
			T poolObject = this.poolManager.Pop<T>(prefab.Group);
			if (poolObject == null) {
				poolObject = this.CreateObject<T>(prefab, position, rotation);
				// Objects without a Chip return at once without a snapshot, and chips whose group
				// already has one skip it, so only the first created instance of each group is
				// captured.
				if(poolObject.GetComponent<Chip>() == null){
					return poolObject;
				}else{
					if(this.momentoObjects.ContainsKey (poolObject.Group)){
						return poolObject;
					}
				}
				// DeclaredOnly limits the snapshot to fields declared on the chip's runtime type,
				// not inherited ones. SetMomento uses the same flags and writes values by index,
				// so both calls must return the fields in the same order.
				var pFields = poolObject.GetComponent<Chip>().GetType().GetFields(BindingFlags.IgnoreCase |
				                                    BindingFlags.DeclaredOnly |
				                                    BindingFlags.Instance |
				                                    BindingFlags.Public |
				                                    BindingFlags.NonPublic |
				                                    BindingFlags.FlattenHierarchy |
				                                    BindingFlags.InvokeMethod |
				                                    BindingFlags.CreateInstance |
				                                    BindingFlags.GetField |
				                                    BindingFlags.GetProperty |
				                                    BindingFlags.ExactBinding |
				                                    BindingFlags.IgnoreReturn);
				List<object> momentos = new List<object>();
				foreach (var p in pFields){
					momentos.Add (p.GetValue(poolObject.GetComponent<Chip>()));
				}
				// The key is Group, the object's name, which CreateObject has just set to the
				// prefab name.
				this.momentoObjects.Add(poolObject.Group, momentos);
			} else {
				// Only reused objects are moved here; a new object already got its position and
				// rotation from Instantiate.
				poolObject.SetTransform(position, rotation);
			}

			return poolObject;
		}
		
		public virtual PoolObject Pop(string groupKey)
		{
			return this.poolManager.Pop<PoolObject>(groupKey);
		}
		
		public virtual T Pop<T>() where T : PoolObject
		{
			return this.poolManager.Pop<T>();
		}
		
		public virtual T Pop<T>(Pool<string, PoolObject>.Compare<T> comparer) where T : PoolObject
		{
			return this.poolManager.Pop<T>(comparer);
		}
		
		public virtual T Pop<T>(string groupKey) where T : PoolObject
		{
			return this.poolManager.Pop<T>(groupKey);
		}

		public virtual bool Contains(string groupKey)
		{
			return this.poolManager.Contains(groupKey);
		}
		
		public virtual void Clear()
		{
			this.poolManager.Clear();
		}
		
		protected virtual T CreateObject<T>(T prefab, Vector3 position, Quaternion rotation) where T : PoolObject
		{
			// Instantiate adds "(Clone)" to the name; resetting it to the prefab name keeps Group
			// equal to the prefab's group, so the object is pushed back into the right bucket.
			GameObject gameObject = (GameObject)GameObject.Instantiate(prefab.gameObject, position, rotation);
			T component = gameObject.GetComponent<T>();
			component.name = prefab.name;
			component.SetNameGroup (prefab.name);
			return component;
		}
	}
}
