/*
 * Caches the direct children in Start and shows or hides all of them together. The object itself
 * stays active, because the base toggle is never called.
 */
using UnityEngine;
using DG.Tweening;
public class BuildingSkinChildItem : BuildingSkinComponent {
	protected int childCount;
	public GameObject[] childs;
	protected bool _value;
	public DG.Tweening.Tweener tween;
	/// <summary>
	/// childCount stays 0 until Start runs, so SetSkin before Start toggles nothing.
	/// </summary>
	protected virtual void Start() {
		childCount = this.transform.childCount;
		childs = new GameObject[childCount];
		for(int i = 0; i < childCount; i++) {
			childs[i] = this.transform.GetChild(i).gameObject;
		}
	}

	public override void SetSkin(bool value, BuildingTransitionType type) {
		for(int i = 0; i < childCount; i++) {
			this.childs[i].SetActive(value);
		}
	}
	
	/// <summary>
	/// The empty override keeps the object itself from being toggled when it is called.
	/// </summary>
	public override void OnComplete () {
	}
}
