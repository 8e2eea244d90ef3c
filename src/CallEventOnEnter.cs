/*
 * On entering the state, reports the end of AnimationName to the character's animator controller,
 * but only when that is the animation the controller last started.
 */
using UnityEngine;

public class CallEventOnEnter : StateMachineBehaviour {
	public string AnimationName;

	private CharacterSystem.CharacterAnimatorController animController;

	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		if (animController == null) {
			animController = animator.gameObject.GetComponent<CharacterSystem.CharacterAnimatorController>();
		}

		if (animController != null && animController.currentAnimation == AnimationName) {
			animController.AnimationEnd(AnimationName);
		}
	}
}
