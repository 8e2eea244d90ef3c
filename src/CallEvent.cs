/*
 * Ties an animator state to a named animation: entering the state shows the objects registered
 * under AnimationName, and leaving it reports the animation's end to the character controller and
 * hides them again, unless onlyActivate keeps them shown.
 */
using UnityEngine;

public class CallEvent : StateMachineBehaviour {
	public bool onlyActivate = false;

	public string AnimationName;

	private CharacterSystem.CharacterAnimatorController animController;

	private AnimationObjectsActivator animObjActivator;

	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		// Components are looked up on first use and kept for later calls.
		if (animObjActivator == null) {
			animObjActivator = animator.gameObject.GetComponent<AnimationObjectsActivator>();
		}
		if (animObjActivator != null) {
			animObjActivator.SetActiveGameObject(AnimationName, true);
		}
	}

	public override void OnStateExit (Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		if (onlyActivate) { return; }

		if (animController == null) {
			animController = animator.gameObject.GetComponent<CharacterSystem.CharacterAnimatorController>();
		}
		animController.AnimationEnd(AnimationName);

		if (animObjActivator == null) {
			animObjActivator = animator.gameObject.GetComponent<AnimationObjectsActivator>();
		}
		if (animObjActivator != null) {
			animObjActivator.SetActiveGameObject(AnimationName, false);
		}
	}
}
