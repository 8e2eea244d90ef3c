/*
 * Collects the positions of all Immovables in the scene whose id matches, searching every loaded
 * object rather than the field slots.
 */
namespace Match3Engine.NewFUE {
	using System;
	using System.Collections.Generic;
	using UnityEngine;

	[Serializable]
	public class FUESearchItemsImmovableStepData : FUESearchStepData {
		public int immovableId;

		public override List<Vector2> GetPositions() {
			positions.Clear();

			Immovable[] immovables = UnityEngine.Object.FindObjectsOfType<Immovable>();
			foreach (Immovable immovable in immovables) {
				if (immovable && immovable.id == immovableId) {
					Vector3 pos = immovable.transform.position;
					// Immovables that share a position add a single entry.
					if (!positions.Contains(pos)) {
						positions.Add(pos);
					}
				}
			}

			return base.GetPositions();
		}
	}
}
