/*
 * Base component for pooled scene objects, plus small types that record a chip's transform. A
 * PoolObject's group is its GameObject name; Awake records it in _nameGroup and SetNameGroup can
 * replace it. Push restores that name before handing the object to PoolManager. OnPush hides the
 * object, parks it under the manager and writes back the group's field snapshot through
 * SetMomento, and Create re-runs the chip Awake methods and shows the art again for reuse. Keeper,
 * TypeObject and MemoryChip hold a copied position, rotation and scale together with a chip
 * reference.
 */
using System;
using System.Reflection;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Match3Engine;

namespace Pool
{
	public class PoolObject : MonoBehaviour, IPoolObject<string>
	{
		protected Transform myTransform;
		private string _nameGroup;
		
		public GameObject GetObject {
			get {
				return this.gameObject;
			}
		}

		/// <summary>
		/// The group is the current GameObject name, so renaming the object changes its pool key.
		/// </summary>
		public virtual string Group {
			get {
				return this.name;
			}
		}

		public Transform MyTransform {
			get {
				return this.myTransform;
			}
		}

		protected virtual void Awake()
		{
			this.myTransform = this.transform;
			this._nameGroup = this.name;
		}

		/// <summary>
		/// Also makes the Art child visible and sets its sprite to opaque white, removing any tint
		/// or hiding left from the object's last use.
		/// </summary>
		public virtual void SetTransform(Vector3 position, Quaternion rotation)
		{
			this.myTransform.position = position;
			this.myTransform.rotation = rotation;
			Transform art = transform.Find("Art");
			if (art != null) {
				art.gameObject.SetActive(true);
				SpriteRenderer sr = art.GetComponent<SpriteRenderer>();
				if(sr){
					sr.color = new Color32(255, 255, 255, 255);
				}
			}
		}

		public virtual void SetMomento(List<object> momento)
		{
			// Position is in world space, so each child goes to the world origin, not to its
			// parent's position; children are reset both before and after the fields are restored.
			for (int i = 0; i < this.myTransform.childCount; ++i) {
				var t = this.myTransform.GetChild (i);
				t.position = Vector3.zero;
				t.rotation = Quaternion.identity;
				t.localScale = Vector3.one;
			}

			Chip chip = this.transform.GetComponent<Chip> ();

			if (chip != null) {
				var pFields = chip.GetType().GetFields(BindingFlags.IgnoreCase |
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
				
				// momento must hold at least one value per declared field of this chip type, in
				// the order PoolManager captured them; the values are assigned by index.
				for (int i = 0; i < pFields.Length; i ++){
					var p= pFields[i];
					p.SetValue(chip, momento[i]);	
				}
			}

			for (int i = 0; i < this.myTransform.childCount; ++i) {
				var t = this.myTransform.GetChild (i);
				t.position = Vector3.zero;
				t.rotation = Quaternion.identity;
				t.localScale = Vector3.one;
			}

			Transform art = transform.Find("Art");
			if (art != null) {
				art.gameObject.SetActive(true);
				SpriteRenderer sr = art.GetComponent<SpriteRenderer>();
				if(sr){
					sr.color = new Color32(255, 255, 255, 255);
				}
			}
		}

		public void SetNameGroup(string nameGroup)
		{
			this._nameGroup = nameGroup;
		}
		
		//init
		public virtual void Create()
		{
			// On any failure the group is logged and the exception is rethrown unchanged, so
			// callers still receive it.
			try{
				Chip chip = this.transform.GetComponent<Chip> ();
				SimpleChip simpleChip = this.transform.GetComponent<SimpleChip> ();
				if(chip != null){
					chip.Awake ();
					// SimpleChip.Awake runs only when a Chip component is also present.
					if(simpleChip != null){
						simpleChip.Awake ();
					}
				}

				this.gameObject.SetActive(true);
				Transform art = transform.Find("Art");
				if (art != null) {
					art.localPosition = Vector3.zero;
					art.rotation = Quaternion.identity;
					art.gameObject.SetActive(true);
					SpriteRenderer sr = art.GetComponent<SpriteRenderer>();
					if(sr){
						sr.color = new Color32(255, 255, 255, 255);
					}
				}
			}
			catch(Exception){
				Debug.Log("Group: " + Group);
				throw;
			}
		}

		
		/// <summary>
		/// Parking the object under PoolManager's transform means ResetPool destroys it. The
		/// snapshot is looked up by _nameGroup, not by the current name.
		/// </summary>
		public virtual void OnPush()
		{
			this.gameObject.SetActive(false);
			this.transform.parent = PoolManager.Instance.transform;

			if (PoolManager.Instance.momentoObjects.ContainsKey (this._nameGroup)) {
				this.SetMomento(PoolManager.Instance.momentoObjects[this._nameGroup]);
			}
		}
		
		/// <summary>
		/// Group is the name and serves as the push key, so the recorded name is restored first; an
		/// object renamed during play would otherwise go into a different group.
		/// </summary>
		public virtual void Push()
		{
			if (_nameGroup != Group)
				this.gameObject.name = _nameGroup;

			PoolManager.Instance.Push(this.Group, this);
		}

		/// <summary>
		/// Destroys the GameObject instead of pooling it.
		/// </summary>
		public void FailedPush()
		{
			Destroy(this.gameObject);
		}
		
		/// <summary>
		/// Push runs after waitTime seconds of scaled time; deactivating or destroying the object
		/// first stops the coroutine and the push never happens.
		/// </summary>
		public virtual void OnPushWaitForSeconds(float timer)
		{
			StartCoroutine(PushWaitForSeconds(timer));
		}
		
		private IEnumerator PushWaitForSeconds(float waitTime)
		{
			yield return new WaitForSeconds(waitTime);
			this.Push();
		}
		
	}

	/// <summary>
	/// Holds one TypeObject taken from an IMemento and gives it to another IMemento in
	/// RestoreState.
	/// </summary>
	public class Keeper : IKeeper
	{
		private TypeObject _memento;

		public Keeper(){
		}
		
		public void SaveState(IMemento memento)
		{
			if (memento == null)
				Debug.Log ("throw new ArgumentNullException(memento)");
			
			this._memento = memento.GetMemento();
		}
		
		public void RestoreState(IMemento memento)
		{
			if (memento == null)
				Debug.Log ("throw new ArgumentNullException(memento)");
			
			if (_memento == null)
				Debug.Log ("throw new InvalidOperationException(m_memento == null)");
			
			memento.SetMemento(this._memento);
		}
	}

	public class TypeObject : ITypeObject{
		public string Group{get;private set;}
		public MemoryChip Chip{get;private set;}
		
		public TypeObject(string group, GameObject o){
			Group = group;
			Chip = new MemoryChip(o.transform);
		}
		
		/// <summary>
		/// Ignores group and always returns this instance.
		/// </summary>
		public TypeObject GetTypeData(string group)
		{
			return this;
		}
	}
	
	public class MemoryChip{
		public Vector3 Pos{get; private set;}
		public Quaternion Rot{get; private set;}
		public Vector3 Scale{get; private set;}
		public Chip Chip{get; private set;}
		/// <summary>
		/// Copies the world position and rotation and the local scale at construction; Chip is a
		/// reference, so later changes to the chip show through it.
		/// </summary>
		public MemoryChip(Transform o){
			this.Pos=o.position;
			this.Rot=o.rotation;
			this.Scale = o.localScale;
			Chip chip = o.GetComponent<Chip>();
			if(chip != null){
				this.Chip = chip;
			}
		}
	}
}
