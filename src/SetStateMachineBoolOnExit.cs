using UnityEngine;

/*
 * Set Bool when Exiting the state machine
 */
 
public class SetStateMachineBoolOnExit : StateMachineBehaviour {

	// name of the variable in the animator
	public string variableName;
	public bool variableValue;

	// OnStateMachineExit is called when exiting a statemachine via its Exit Node
	public override void OnStateMachineExit(Animator animator, int stateMachinePathHash) {
		base.OnStateMachineExit(animator,stateMachinePathHash);
		animator.SetBool (variableName,variableValue);
	}
}
