/*
 * Counts down waitingTime seconds of state updates after each entry into the animator state, then
 * calls the overridable Action once, or every waitingTime seconds when loop is set.
 */
using UnityEngine;

public class BaseWaitingBehaviour : StateMachineBehaviour {
	public float waitingTime = 10f;
	public bool loop;

	protected float m_Time;
	protected bool m_Finished;

	public virtual void Action(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
	}

	private void Start() {
		m_Time = waitingTime;
		m_Finished = false;
	}

	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		Start();
	}

	override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		if (m_Finished) {
			return;
		}

		m_Time -= Time.deltaTime;
		// Leftover negative time is dropped when looping restarts, and a waitingTime of 0 fires
		// Action on the first update.
		if (m_Time <= 0) {
			Action(animator, stateInfo, layerIndex);
			if (loop) {
				Start();
			} else {
				m_Finished = true;
			}
		}
	}
}
