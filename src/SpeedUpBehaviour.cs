/*
 * While in the state, scales animator playback by the forward parameter divided by baseSpeed,
 * never below 1, and restores normal speed on exit.
 */
using UnityEngine;

public class SpeedUpBehaviour : StateMachineBehaviour {
	public const string FORWARD = "forward";

	public float baseSpeed = 3f;

	public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		float v = animator.GetFloat(FORWARD);
		if (v <= baseSpeed) {
			v = baseSpeed;
		}

		// For example, forward 6 with baseSpeed 3 gives speed 2, and forward 1 is raised to 3,
		// which gives 1.
		float speed = v / baseSpeed;
		animator.speed = speed;
	}

	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		animator.speed = 1f;
	}
}
