/*
 * Drives a character's Animator and tracks when a requested animation finishes. Each Update feeds
 * the movement speed into the forward float and can make the camera follow the character.
 * PlayAnimation starts a named bool or trigger parameter and sets isWaitEndAnimation;
 * AnimationEnd, called from here or from the CallEvent state behaviours, clears it and sets
 * isSetAnimationEnd for callers to poll. Init caches the Animator and its parameter list; Start
 * runs it, and PlayBoolAnimation also runs it if it has not yet run.
 */
using System.Linq;
using UnityEngine;

namespace CharacterSystem {
	public class CharacterAnimatorController : MonoBehaviour {
		/// <summary>
		/// This float parameter gets the movement speed each frame, damped over forwardDampTime.
		/// </summary>
		private const string FORWARD = "forward";
		public bool moveCamera = false;

		private Animator _animator;
		public Animator Animator {
			get {
				return _animator;
			}
		}

		protected AnimatorControllerParameter[] parameters;

		private Transform _transform;

		private MovementController _movementAgent;
		public MovementController MovementAgent {
			get {
				return _movementAgent;
			}
		}

		public Vector3 moveVector = new Vector3();
		public float magnitude = 0.0f;
		public float horizontalAngle = 0.0f;
		public Vector2 directAgent = new Vector2();

		/// <summary>
		/// isWaitEndAnimation marks a started animation that has not yet ended, and
		/// isSetAnimationEnd becomes true once it has.
		/// </summary>
		public bool isSetAnimationEnd = false;
		public bool isWaitEndAnimation = false;
		public string currentAnimation = "";
		private string _lastBoolAnim = "";

		public float cameraLerpValue = 3f;
		public float forwardDampTime = 0.1f;

		void Awake() {
			_transform = transform;
			_movementAgent = GetComponent<MovementController>();
		}

		private void Start() {
			Init();
		}

		public void Update() {
			if (MovementAgent != null) {
				Animator.SetFloat(FORWARD, MovementAgent.GetCurrentSpeed(), forwardDampTime, Time.deltaTime);
			}

			if (moveCamera) {
				CameraController cameraController = CameraController.Instance;
				cameraController.MoveCameraByTargetPosition(this.transform.position, cameraLerpValue);
			}
		}

		public void PlayBoolAnimation(string animName, bool isPlay) {
			if (parameters == null) {
				Init();
			}

			if (parameters != null) {
				bool isAnimation = parameters.Any((AnimatorControllerParameter param) => param.name == animName);
				if (isAnimation) {
					Animator.SetBool(animName, isPlay);
				}
			} else {
				Debug.LogWarning(gameObject.name + " " + animName);
			}
		}

		public void PlayAnimation(string animName, float animTime, int playCount = 0, bool reverse = false) {
			// Without an initialized Animator, the animation counts as finished at once: the wait
			// flag is set only so that AnimationEnd turns it into isSetAnimationEnd.
			if (!Animator.isInitialized) {
				isWaitEndAnimation = true;
				AnimationEnd(animName);
				return;
			}

			bool isAnimation = parameters.Any((AnimatorControllerParameter param) => param.name == animName);
			if (isAnimation) {
				isWaitEndAnimation = true;
				isSetAnimationEnd = false;

				// A playCount of 0 plays a bool animation: every bool is cleared first so only
				// this one is on, and SetBoolFalse turns it off and ends the wait after animTime
				// seconds; any other count fires a trigger, whose end must come from a later
				// AnimationEnd call.
				if (playCount == 0) {
					foreach (AnimatorControllerParameter param in parameters) {
						if (param.type == AnimatorControllerParameterType.Bool) {
							Animator.SetBool(param.name, false);
						}
					}
					Animator.SetBool(animName, true);
					_lastBoolAnim = animName;
					currentAnimation = animName;
					InvokeHelper.Invoke(SetBoolFalse, animTime);
				} else {
					Animator.SetTrigger(animName);
					currentAnimation = animName;
				}
			} else {
				// An unknown name is reported as finished at once, so callers polling
				// isSetAnimationEnd are not left waiting.
				isSetAnimationEnd = true;
			}
		}

		public void ResetAnimation(string animName) {
			bool isAnimation = parameters.Any((AnimatorControllerParameter param) => param.name == animName);
			if (isAnimation) {
				AnimatorControllerParameter parameter = parameters.First((AnimatorControllerParameter param) => param.name == animName);
				// Only trigger and bool parameters are reset; float and int parameters keep their
				// values.
				switch (parameter.type) {
					case AnimatorControllerParameterType.Trigger: Animator.ResetTrigger(animName); break;
					case AnimatorControllerParameterType.Bool: Animator.SetBool(animName, false); break;
				}
			}
		}

		public void ResetAnimations() {
			SetBoolFalse();
		}

		private void SetBoolFalse() {
			if (Animator == null) { return; }
			if (!string.IsNullOrEmpty(currentAnimation)) {
				Animator.SetBool(currentAnimation, false);
			}
			AnimationEnd(currentAnimation);
		}

		/// <summary>
		/// The name is not checked: any call while waiting ends the current wait, and calls made
		/// when not waiting do nothing.
		/// </summary>
		public void AnimationEnd(string animName) {
			if (isWaitEndAnimation) {
				isWaitEndAnimation = false;
				isSetAnimationEnd = true;
			}
		}

		public void AnimationEnd() {
			if (isWaitEndAnimation) {
				isWaitEndAnimation = false;
				isSetAnimationEnd = true;
			}
		}

		/// <summary>
		/// Turning the Animator on or off also releases any pending wait.
		/// </summary>
		public void AnimatorActivate(bool enable) {
			Animator.enabled = enable;
			AnimationEnd(currentAnimation);
		}

		private void Init() {
			_animator = GetComponent<Animator>();
			if (_animator == null) {
				// Falls back to the first Animator found under the root object, such as one on a
				// nested model.
				_animator = transform.root.GetComponentInChildren<Animator>();
			}
			parameters = Animator.parameters;
		}
	}
}
