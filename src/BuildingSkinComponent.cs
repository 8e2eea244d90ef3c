/*
 * Base skin part that shows or hides its GameObject, honouring revert, and tells whether a
 * transition type is enabled in its flags field.
 */
using UnityEngine;
using DG.Tweening;
using System;
public class BuildingSkinComponent : MonoBehaviour {

	/// <summary>
	/// Each member is a single bit, so the inspector can combine several of them.
	/// </summary>
	[Flags]
	public enum BuildingTransitionAnimationType {
		None = 1,
		Progress = 2,
		FreeCustomization = 4,
		MakeCustomizable = 8,
		FromCustomize = 16,
	}

	public bool revert;
	[EnumFlags] public BuildingTransitionAnimationType transitionType = BuildingTransitionAnimationType.None;

	public virtual void ForceSetSkin(bool value) {
		if(revert) value = !value;
		this.gameObject.SetActive(value);
		OnComplete();
	}

	public virtual void SetSkin(bool value, BuildingTransitionType type) {
		if(revert) value = !value;
		this.gameObject.SetActive(value);
		OnComplete();
	}

	public virtual void OnComplete () {
	}

	/// <summary>
	/// Tests bit b of the flags. For example, a transition with int value 2 gives flag 4, which
	/// matches FreeCustomization. Value 0 maps to None.
	/// </summary>
	public bool HasFlag(BuildingTransitionAnimationType a, BuildingTransitionType b) {
		int flag = 1 << (int)b;
		int param = (int)a;
		return (param & flag) == flag;
	}
}
