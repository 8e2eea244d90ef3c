/*
 * Step data naming a center slot, a near slot and the available slots as vectors.
 */
namespace Match3Engine.NewFUE {
	using System;
	using System.Collections.Generic;
	using UnityEngine;

	[Serializable]
	public class FUESlotStepData : FUEWithAdditionalItemsStepData {
		public Vector2 centerSlot;
		public Vector2 nearSlot;
		public List<Vector2> availSlots;
	}
}
