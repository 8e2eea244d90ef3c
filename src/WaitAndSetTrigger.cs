/*
 * Fires the named animator trigger each time the inherited wait elapses in this state.
 */
using UnityEngine;

public class WaitAndSetTrigger : BaseWaitingBehaviour {
	public string trigger;

	override public void Action(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		base.Action(animator, stateInfo, layerIndex);
		animator.SetTrigger(trigger);
	}
}
