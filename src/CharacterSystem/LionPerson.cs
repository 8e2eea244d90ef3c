using UnityEngine;

namespace CharacterSystem {
	/// <summary>
	/// Класс описывающий основные свойства и поведения
	/// любого третьего персонажа.
	/// </summary>
	public class LionPerson : BaseCharacter {
		GameController _gameController;

		override protected void Awake() {
			base.Awake ();
			CharacterAI = GetComponent<MainCharacterAI>();
			if(CharacterAI != null) {
				CharacterAI.characterName = characterName;
			}
		}
	}
}
