/*
 * Base for step-finish conditions: the Wait coroutine runs until done and sets isFinished.
 */
namespace Match3Engine.NewFUE {
	using System;
	using System.Collections;
	using UnityEngine;

	[Serializable]
	public abstract class FUECondition {
		[HideInInspector]
		public bool isFinished;

		public abstract IEnumerator Wait();
	}
}
