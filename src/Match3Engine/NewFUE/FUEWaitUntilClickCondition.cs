/*
 * Finishes when the FUE popup raises onClose or after time seconds (20 by default) of summed frame
 * deltas, e.g. about 1200 frames at 60 fps.
 */
namespace Match3Engine.NewFUE {
	using System;
	using System.Collections;
	using UnityEngine;

	[Serializable]
	public class FUEWaitUntilClickCondition : FUECondition {
		[SerializeField]
		protected float time = 20f;

		public override IEnumerator Wait() {
			isFinished = false;
			UIMatch3FUEWindow fue = FUEController.fueInProgress.popup;
			fue.onClose += () => { isFinished = true; };

			float currentTime = 0f;
			yield return new WaitUntil(() => {
				currentTime += Time.deltaTime;
				return currentTime >= time || isFinished;
			});
			isFinished = true;
		}
	}
}
