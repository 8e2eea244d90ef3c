using UnityEngine;

/*
 * Set Bool when Exiting the state
 */
 
public class SetBoolOnExit : StateMachineBehaviour {

	// name of the variable in the animator
	public string variableName;
	public bool variableValue;

	// OnStateExit is called when a transition ends and the state machine finishes evaluating this state
	override public void OnStateExit (Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		base.OnStateExit(animator,stateInfo,layerIndex);
		animator.SetBool(variableName, variableValue);
	}

}
