/*
 * Base Awake runs first; any MainCharacterAI found on the object then receives characterName.
 */
namespace CharacterSystem
{
	public class ZebraPerson : BaseCharacter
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
