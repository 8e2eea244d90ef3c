/*
 * Moves one child from startPosition to endPosition in small steps, each driven by the time and
 * frame delta that the owner's tween passes to Move. Within the window the child is shown and
 * stepped. Past the window it is snapped to its end position.
 */
using UnityEngine;
namespace BuildingChildItems {
	[System.Serializable]
	public class ChildMoveItem : ChildItem {
		[HideInInspector] public Vector3 startPosition;
		public Vector3 endPosition;
		[HideInInspector] public MovementType movementType;
		public float maxDistanceDelta = 0.015f;

		public ChildMoveItem(Transform child) : base(child) {}

		public void Move(float time, float deltaTime, bool activateChild = true) {
			float startAnimationTime = delayDuration;
			// The extra deltaTime lets the frame that overshoots the window still run a step. For
			// example, delay 0, duration 0.2 and deltaTime 0.05 give a window from 0 to 0.25.
			float endAnimationTime = duration + delayDuration + deltaTime ;

			if(startAnimationTime <= time && time <= endAnimationTime) {
				SetActive(activateChild);
				Vector3 delta = (this.endPosition - this.startPosition) * deltaTime / duration;
				// Once the next step would land within maxDistanceDelta of the target, the step is
				// dropped and the child is snapped to its exact end position.
				if(Vector3.Distance(child.localPosition + delta, endPosition) <= maxDistanceDelta) {
					delta = Vector3.zero;
					SetEndPosition();
				}
				this.child.Translate(delta);
			}
			if(time > endAnimationTime) {
				SetEndPosition();
			}
		}

		public void SetStartPosition() {
			this.child.localPosition = startPosition;
		}
		public void SetEndPosition() {
			this.child.localPosition = endPosition;
		}
	}

}
