/*
 * Grows or shrinks one child from startScale toward endScale in steps of (end - start) * deltaTime
 * / duration, applied only inside the delayed time window. Unlike Move, nothing is done once the
 * window has passed.
 */
using UnityEngine;
using DG.Tweening;
namespace BuildingChildItems {
	[System.Serializable]
	public class ChildScaleItem : ChildItem {
		public Vector3 startScale;
		public Vector3 endScale;
		public float maxScaleDelta = 0.15f;

		public ChildScaleItem(Transform child) : base(child) {}

		public void Scale(float time, float deltaTime, bool activateChild = true) {
			float startAnimationTime = delayDuration;
			float endAnimationTime = duration + delayDuration + deltaTime;

			if(startAnimationTime <= time && time <= endAnimationTime) {
				SetActive(activateChild);
				Vector3 delta = (this.endScale - this.startScale) * deltaTime / duration;
				
				// For example, start 0, end 1, duration 0.2 and deltaTime 0.02 give steps of 0.1.
				// Once a step would land within 0.15 of the target, the step becomes exactly the
				// remaining gap.
				if(Vector3.Distance(child.localScale + delta, endScale) <= maxScaleDelta) {
					delta = endScale - child.localScale;
				}

				this.child.localScale = this.child.localScale + delta;
			}
		}

		public void SetStartScale() {
			this.child.localScale = startScale;
		}
		public void SetEndScale() {
			this.child.localScale = endScale;
		}
	}

}
