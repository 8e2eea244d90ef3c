/*
 * Waits until the count of boosterType falls below its value when Wait began; any drop of one or
 * more finishes the wait, but a rise does not.
 */
namespace Match3Engine.NewFUE {
	using System;
	using System.Collections;
	using UnityEngine;

	[Serializable]
	public class FUEWaitUntilBoosterWasteStepData : FUECondition {
		[SerializeField]
		protected BoosterType boosterType;

		public override IEnumerator Wait() {
			isFinished = false;
			int boosterCount = GameController.Instance.GetBoosterCount(boosterType);
			yield return new WaitUntil(() => {
				return GameController.Instance.GetBoosterCount(boosterType) < boosterCount;
			});
			isFinished = true;
		}
	}
}
