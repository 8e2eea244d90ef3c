/*
 * Animates childItems by tweening a private clock from 0 to duration. Each tween step passes the
 * elapsed delta to every item's Move. When the tween completes, the object's active state is
 * applied and every item is snapped to its end.
 */
using UnityEngine;
using DG.Tweening;
using BuildingChildItems;

public class BuildingSkinMoveChildItem : BuildingSkinChildItem {
	public float duration;
	public float delay;
	public Ease ease;
	public MovementType movementType;
	private float time;

	public ChildMoveItem[] childItems;

	public override void SetSkin(bool value, BuildingTransitionType type) {
		_value = value;
		// The count comes from childItems rather than from the child count Start found, so the
		// loops below match the array.
		childCount = childItems.Length;
		if(_value) {
			time = 0;
			this.gameObject.SetActive(true);
			// Only Marinated resets children to their start positions. Other movement types
			// continue from where they are.
			if(movementType == MovementType.Marinated) {
				SetChildsStartPosition();
			}
			// The setter turns each tweened value into a delta since the last step. With Linear
			// ease, the delta equals the real frame time.
			this.tween = DOTween.To(()=> time, x => {
				float lastTime = time;
				time = x;
				OnTimeChange(time - lastTime);
			}, duration, duration);
			this.tween.SetEase(ease);
			this.tween.OnComplete(OnComplete);
			this.tween.Play();
		} else {
			// Hiding is instant: children return to their start positions and are deactivated,
			// while the object itself stays active.
			SetChildsStartPosition();
			SetChildsActive(false);
		}
	}

	/// <summary>
	/// Snapping to the end covers any distance the per-step Move calls left over.
	/// </summary>
	public override void OnComplete () {
		this.gameObject.SetActive(_value);
		SetChildsEndPosition();
	}

	void OnTimeChange(float deltaTime) {
		for(int i = 0; i < childCount; i++) {
			ChildMoveItem item = childItems[i];
			item.Move(time, deltaTime);
		}
	}

	private void SetChildsStartPosition() {
		for(int i = 0; i < childCount; i++) {
			ChildMoveItem item = childItems[i];
			item.SetStartPosition();	
		}
	}

	private void SetChildsEndPosition() {
		for(int i = 0; i < childCount; i++) {
			ChildMoveItem item = childItems[i];
			item.SetEndPosition();	
		}
	}

	private void SetChildsActive(bool state) {
		for(int i = 0; i < childCount; i++) {
			ChildMoveItem item = childItems[i];
			item.SetActive(state);
		}
	}
}
