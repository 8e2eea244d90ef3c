/*
 * After BaseCharacter's Awake, looks up MainCharacterAI on this object and, when it is found,
 * copies characterName into it.
 */
namespace CharacterSystem
{
    public class TigerPerson : BaseCharacter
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
