/*
 * Search step with one UI target: a general position and a position for each booster type.
 */
namespace Match3Engine.NewFUE {
	using System;
	using UnityEngine;

	[Serializable]
	public abstract class FUESearchItemStepData : FUEWithAdditionalItemsStepData {
		public abstract Vector2 GetPosition();
		public abstract Vector2 GetPosition(BoosterType boosterType);
	}
}
