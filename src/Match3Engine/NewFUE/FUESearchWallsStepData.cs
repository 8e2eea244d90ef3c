/*
 * Refills the shared position list with slots whose four wall flags all equal the configured ones;
 * with all flags false it selects slots with no walls.
 */
namespace Match3Engine.NewFUE {
	using System;
	using System.Collections.Generic;
	using UnityEngine;

	[Serializable]
	public class FUESearchWallsStepData : FUESearchStepData {
		public bool rightWall;
		public bool leftWall;
		public bool topWall;
		public bool bottomWall;

		public override List<Vector2> GetPositions() {
			positions.Clear();
			List<Slot> slots = FieldAssistant.main.allSlots.FindAll(x =>
				x.rightWall == rightWall &&
				x.leftWall == leftWall &&
				x.topWall == topWall &&
				x.bottomWall == bottomWall);

			for (int i = 0; i < slots.Count; i++) {
				positions.Add(slots[i].transform.position);
			}

			return base.GetPositions();
		}
	}
}
