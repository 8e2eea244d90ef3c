/*
 * Finishes when the in-progress FUE popup raises onComplete, which sets the isFinished flag the
 * coroutine polls each frame.
 */
namespace Match3Engine.NewFUE {
	using System;
	using System.Collections;
	using UnityEngine;

	[Serializable]
	public class FUEWaitUntilButtonClickedStepData : FUECondition {
		public override IEnumerator Wait() {
			isFinished = false;
			UIMatch3FUEWindow fue = FUEController.fueInProgress.popup;
			fue.onComplete += () => { isFinished = true; };
			yield return new WaitUntil(() => { return isFinished; });
		}
	}
}
