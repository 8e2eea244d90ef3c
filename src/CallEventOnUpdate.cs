/*
 * Each frame in the state, ends the controller's wait for AnimationName if it is still waiting and
 * that is its current animation; the first such call clears the wait flag, so later frames do
 * nothing.
 */
using UnityEngine;

public class CallEventOnUpdate : StateMachineBehaviour {
	public string AnimationName;

	private CharacterSystem.CharacterAnimatorController animController;

	public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		if (animController == null) {
			animController = animator.gameObject.GetComponent<CharacterSystem.CharacterAnimatorController>();
		}

		if (animController != null && animController.isWaitEndAnimation && animController.currentAnimation == AnimationName) {
			animController.AnimationEnd(AnimationName);
		}
	}
}
