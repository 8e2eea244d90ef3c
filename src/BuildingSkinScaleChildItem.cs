/*
 * Animates the child scale items when the skin turns on. It resets them to their start scale, then
 * tweens an internal time from 0 to duration over duration seconds with the chosen ease, and each
 * step passes the current time and the change since the last step to every child's Scale. On
 * completion the children snap to their end scale. Turning off resets them to start scale and
 * deactivates them without a tween.
 */
using DG.Tweening;
using UnityEngine;

public class BuildingSkinScaleChildItem : BuildingSkinChildItem
{
	public float duration;

	public float delay;

	private float time;

	public BuildingChildItems.ChildScaleItem[] childItems;

	public Ease ease = Ease.Linear;

	public override void SetSkin(bool value, BuildingTransitionType type)
	{
		base._value = value;
		// The child loops run to childCount, so it is set here before any of them.
		base.childCount = childItems.Length;
		if (base._value)
		{
			time = 0f;
			base.gameObject.SetActive(value: true);
			SetChildsStartScale();
			tween = DOTween.To(() => time, delegate(float x)
			{
				float previousTime = time;
				time = x;
				// The step is the difference between updates: time going from 0.20 to 0.25 passes
				// 0.05.
				OnTimeChange(time - previousTime);
			}, duration, duration);
			tween.SetEase(ease);
			tween.OnComplete(OnComplete);
			tween.Play();
		}
		else
		{
			SetChildsStartScale();
			SetChildsActive(state: false);
		}
	}

	public override void OnComplete()
	{
		base.gameObject.SetActive(base._value);
		SetChildsEndScale();
	}

	private void OnTimeChange(float deltaTime)
	{
		for (int i = 0; i < childCount; i++)
		{
			BuildingChildItems.ChildScaleItem childScaleItem = childItems[i];
			childScaleItem.Scale(time, deltaTime, true);
		}
	}

	private void SetChildsStartScale()
	{
		for (int i = 0; i < childCount; i++)
		{
			BuildingChildItems.ChildScaleItem childScaleItem = childItems[i];
			childScaleItem.SetStartScale();
		}
	}

	private void SetChildsEndScale()
	{
		for (int i = 0; i < childCount; i++)
		{
			BuildingChildItems.ChildScaleItem childScaleItem = childItems[i];
			childScaleItem.SetEndScale();
		}
	}

	private void SetChildsActive(bool state)
	{
		for (int i = 0; i < childCount; i++)
		{
			BuildingChildItems.ChildScaleItem childScaleItem = childItems[i];
			childScaleItem.SetActive(state);
		}
	}
}
