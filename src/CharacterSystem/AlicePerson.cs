/*
 * Character that, after the base Awake, uses its MainCharacterAI component as CharacterAI and
 * copies characterName into it; Start then finds the scene's GameController.
 */
using UnityEngine;

namespace CharacterSystem
{
    public class AlicePerson : BaseCharacter
    {
        private GameController _gameController;

        protected override void Awake()
        {
            base.Awake();

            CharacterAI = GetComponent<MainCharacterAI>();
            CharacterAI.characterName = characterName;
        }

        private void Start()
        {
            _gameController = GameObject.FindObjectOfType<GameController>();
        }
    }
}
