/*
 * When the wait elapses, picks a random int from 0 to numberOfStates - 1 before firing the
 * trigger, so transitions taken on the trigger see the new int.
 */
using UnityEngine;

public class WaitAndSetRandomInt : WaitAndSetTrigger {
	public string intParameterName;
	public int numberOfStates;	

	override public void Action(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		int randomInt = Random.Range(0,numberOfStates);
		animator.SetInteger(intParameterName,randomInt);
		animator.SetTrigger(trigger);
	}
}
