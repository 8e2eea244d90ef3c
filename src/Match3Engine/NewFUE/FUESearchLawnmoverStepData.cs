/*
 * Refills the shared position list with the world position of every slot whose block is a
 * Lawnmower, then returns that list.
 */
namespace Match3Engine.NewFUE {
	using System;
	using System.Collections.Generic;
	using UnityEngine;

	[Serializable]
	public class FUESearchLawnmoverStepData : FUESearchStepData {
		public override List<Vector2> GetPositions() {
			positions.Clear();
			List<Slot> slots = FieldAssistant.main.allSlots.FindAll(x => x.GetBlock() is Lawnmower);
			for (int i = 0; i < slots.Count; i++) {
				positions.Add(slots[i].transform.position);
			}

			return base.GetPositions();
		}
	}
}
