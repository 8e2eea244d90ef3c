/*
 * Hides the objects registered under AnimationName whenever the state is entered, and does nothing
 * if the animator's object has no AnimationObjectsActivator.
 */
using UnityEngine;

public class CallEventDisable : StateMachineBehaviour {

	public string AnimationName;

	private CharacterSystem.CharacterAnimatorController animController;

	private AnimationObjectsActivator animObjActivator;

	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		if (animObjActivator == null) {
			animObjActivator = animator.gameObject.GetComponent<AnimationObjectsActivator>();
		}
		if (animObjActivator != null) {
			animObjActivator.SetActiveGameObject(AnimationName, false);
		}
	}
}
