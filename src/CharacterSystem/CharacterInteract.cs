using UnityEngine;
using UnityEngine.EventSystems;

namespace CharacterSystem {
	/// <summary>
	/// Класс взаимодействия пользователя со сценой
	/// включает в себя метод выделения объектов
	/// и нажатия на них
	/// </summary>
	public class CharacterInteract : InteractableObject3D {
		public MainCharacterAI targetCharacter;

		override public void OnClick(PointerEventData eventData) {
			base.OnClick(eventData);
			if (targetCharacter != null) {
				targetCharacter.StartClickAction();
			}
		}
	}
}
