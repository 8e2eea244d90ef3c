/*
 * Resets the listed animator triggers, clearing any that were set but not consumed, either when
 * the state is entered or, with onEnter off, when it exits, never both.
 */
using UnityEngine;

namespace CharacterSystem.MecanimStateMachine {
	public class ResetTrigger : StateMachineBehaviour {
		public string[] resetTriggers;

		public bool onEnter = true;

		public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
			if (!onEnter) {
				return;
			}
			
			foreach (var trigger in resetTriggers) {
				animator.ResetTrigger(trigger);
			}
		}
	
		public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
			if (onEnter) {
				return;
			}
			
			foreach (var trigger in resetTriggers) {
				animator.ResetTrigger(trigger);
			}
		}
	}
}
