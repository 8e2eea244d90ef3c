/*
 * Concrete step data that uses the base fields and adds nothing.
 */
namespace Match3Engine.NewFUE {
    using System;
	
	[Serializable]
    public class FUESimpleStepData : FUEBaseStepData { }
}
