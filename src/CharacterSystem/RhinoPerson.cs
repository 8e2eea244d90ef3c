/*
 * Runs the base Awake, then hands characterName to a MainCharacterAI on the same object if one
 * exists.
 */
namespace CharacterSystem
{
	public class RhinoPerson : BaseCharacter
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
