/*
 * Step data that adds a list of additional items shown with the step.
 */
namespace Match3Engine.NewFUE {
	using System;
	using System.Collections.Generic;
	using UnityEngine;

	[Serializable]
	public abstract class FUEWithAdditionalItemsStepData : FUEBaseStepData {
		public List<AdditionalItem> additionalItems = new List<AdditionalItem>();
	}
}
