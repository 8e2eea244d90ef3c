using UnityEngine;


/*
 * Set Bool when Entering the state
 */
 
public class SetBoolOnEnter : StateMachineBehaviour {

	// name of the variable in the animator
	public string variableName;
	public bool variableValue;

	// OnStateEnter is called when a transition starts and the state machine starts to evaluate this state
	override public void OnStateEnter (Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		base.OnStateEnter(animator,stateInfo,layerIndex);
		animator.SetBool(variableName, variableValue);
	}

}
