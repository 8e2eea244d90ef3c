using UnityEngine;

/*
 * Set Bool when Entering and Exiting the State Machine
 */
 
public class SetStateMachineBool : StateMachineBehaviour {

	// name of the variable in the animator
	public string variableName;

	// OnStateMachineEnter is called when entering a statemachine via its Entry Node
	public override void OnStateMachineEnter(Animator animator, int stateMachinePathHash) {
		base.OnStateMachineEnter(animator,stateMachinePathHash);
		animator.SetBool (variableName,true);
	}

	// OnStateMachineExit is called when exiting a statemachine via its Exit Node
	public override void OnStateMachineExit(Animator animator, int stateMachinePathHash) {
		base.OnStateMachineExit(animator,stateMachinePathHash);
		animator.SetBool (variableName, false);
	}
}
