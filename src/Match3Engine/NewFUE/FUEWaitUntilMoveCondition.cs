/*
 * Records the moves counter and waits until it has dropped by movesCount; e.g. a start of 20 with
 * movesCount 1 ends at 19.
 */
namespace Match3Engine.NewFUE {
	using System;
	using System.Collections;
	using UnityEngine;

	[Serializable]
	public class FUEWaitUntilMoveCondition : FUECondition {
		[SerializeField]
		protected int movesCount = 1;

		public override IEnumerator Wait() {
			isFinished = false;
			int startMovesCount = SessionAssistant.MovesCount;
			yield return new WaitWhile(() => {
				return (startMovesCount - SessionAssistant.MovesCount) < movesCount;
			});
			isFinished = true;
		}
	}
}
