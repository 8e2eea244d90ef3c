/*
 * Concrete step data with additional items and nothing else added.
 */
namespace Match3Engine.NewFUE {
    using System;

	[Serializable]
    public class FUESimpleWithAdditionalItemsStepData : FUEWithAdditionalItemsStepData { }
}
