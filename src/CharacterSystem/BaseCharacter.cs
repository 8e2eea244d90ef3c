using UnityEngine;
using System;

namespace CharacterSystem {
	/// <summary>
	/// Класс описывающий основные свойства и поведения
	/// любого третьего персонажа.
	/// </summary>
	[RequireComponent(typeof(CharacterAnimatorController))]
	public class BaseCharacter : MonoBehaviour {
		public event Action<BaseCharacter> OnRemoveCharacter = null;

		/// <summary>
		/// Имя персонажа
		/// </summary>
		public string characterName;
		/// <summary>
		/// Расположение индикатора диалога над головой персонажа. 
		/// Каждый персонаж имеет разную высоту
		/// </summary>
		public Vector3 dialogueOffset;

		/// <summary>
		/// Скрипт анимации
		/// </summary>
		public CharacterAnimatorController AnimController;
		/// <summary>
		/// Скрипт перемещения
		/// </summary>
		public MovementController MovementController;
		/// <summary>
		/// Скрипт поведения
		/// </summary>
		public MainCharacterAI CharacterAI;

		private Transform _transform;

		virtual protected void Awake() {
			AnimController = GetComponent<CharacterAnimatorController> ();
			MovementController = GetComponent<MovementController> ();
			_transform = transform;

			if (MovementController) {
				MovementController.OnCantFindPath += OnCantFindPath;
			}
		}

		virtual protected void OnDestroy() {
			if (MovementController) {
				MovementController.OnCantFindPath -= OnCantFindPath;
			}

			if (OnRemoveCharacter != null) {
				OnRemoveCharacter(this);
				OnRemoveCharacter = null;
			}
		}

		public void OnCantFindPath() {
			if (CharacterAI) {
				CharacterAI.BreakStage();
			}
		}

		public Vector3 GetPosition() {
			if (_transform == null) { return Vector3.zero; }
			return _transform.position;
		}

		public Vector3 GetRotation() {
			if (_transform == null) { return Vector3.zero; }
			return _transform.rotation.eulerAngles;
		}

		public void SetPosition(Vector3 pos) {
			_transform.position = pos;
		}

		public void SetRotation(Vector3 rot) {
			_transform.rotation = Quaternion.Euler(rot);
		}
	}
}
