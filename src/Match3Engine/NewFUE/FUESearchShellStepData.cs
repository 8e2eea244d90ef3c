/*
 * Refills the shared position list with the world positions of slots holding a shell whose power
 * equals the configured power, then returns it.
 */
namespace Match3Engine.NewFUE {
	using System;
	using System.Collections.Generic;
	using UnityEngine;

	[Serializable]
	public class FUESearchShellStepData : FUESearchStepData {
		public int power;

		public override List<Vector2> GetPositions() {
			positions.Clear();
			List<Slot> slots = FieldAssistant.main.allSlots.FindAll(x => x.GetShell() != null && x.GetShell().power == power);
			for (int i = 0; i < slots.Count; i++) {
				positions.Add(slots[i].transform.position);
			}

			return base.GetPositions();
		}
	}
}
