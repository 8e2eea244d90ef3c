/*
 * Refills the shared position list with the world position of every chip on the field whose id
 * equals idChip, then returns it.
 */
namespace Match3Engine.NewFUE {
	using System;
	using System.Collections.Generic;
	using UnityEngine;

	[Serializable]
	public class FUESearchByChipStepData : FUESearchStepData {
		public int idChip;

		public override List<Vector2> GetPositions() {
			positions.Clear();
			List<Chip> chips = FieldAssistant.main.allChips.FindAll(x => x.id == idChip);
			for (int i = 0; i < chips.Count; i++) {
				positions.Add(chips[i].transform.position);
			}

			return base.GetPositions();
		}
	}
}
