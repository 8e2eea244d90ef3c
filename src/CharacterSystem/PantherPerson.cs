/*
 * After base setup, finds a MainCharacterAI on the same object and copies this character's name
 * into it.
 */
namespace CharacterSystem
{
	public class PantherPerson : BaseCharacter
	{
		private GameController _gameController;
		
		protected override void Awake()
		{
            base.Awake();

            CharacterAI = GetComponent<MainCharacterAI>();
            if (CharacterAI != null)
            {
                CharacterAI.characterName = characterName;
            }
		}
	}
}
