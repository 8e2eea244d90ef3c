/*
 * On state entry, sets the named int parameter to a random value; the int Random.Range excludes
 * its upper bound, so a numberOfStates of 3 gives 0, 1 or 2.
 */
using UnityEngine;

public class SetRandomInt : StateMachineBehaviour {
	public string intParameterName;
	public int numberOfStates;

	public virtual void Action(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
	}

	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		int randomInt = Random.Range(0, numberOfStates);
		animator.SetInteger(intParameterName, randomInt);
	}
}
