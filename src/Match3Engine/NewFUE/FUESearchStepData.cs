/*
 * Base for steps that target many field points; subclasses clear and refill one shared list, which
 * is returned by reference.
 */
namespace Match3Engine.NewFUE {
	using System.Collections.Generic;
	using UnityEngine;

	public abstract class FUESearchStepData : FUEWithAdditionalItemsStepData {
		public Vector2 arrowPivot;
		public Vector3 arrowRotation;

		protected List<Vector2> positions = new List<Vector2>();

		public virtual List<Vector2> GetPositions() {
			return positions;
		}
	}
}
