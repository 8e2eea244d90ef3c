/*
 * Inspector property attribute with no members of its own.
 */
namespace Match3Engine.NewFUE {
	using UnityEngine;
    public class SpecialStepFieldDataAttribute : PropertyAttribute {
    }
}
