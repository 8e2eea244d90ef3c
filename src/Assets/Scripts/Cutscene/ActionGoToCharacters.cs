/*
 * Moves several characters at once, each to its own target with its own speed and facing, and
 * finishes when none of them is still moving. Start looks each entry up in the game's character
 * dictionary and keeps the ones it finds. Update re-checks that kept list on every tick.
 */
namespace Assets.Scripts.Cutscene
{
    using System;
    using System.Collections.Generic;
    using CharacterSystem;
    using UnityEngine;

    public class ActionGoToCharacters : ActionBase
    {
        public List<GoToCharacterData> characterDatas = new List<GoToCharacterData>();
        private List<BaseCharacter> _characters = new List<BaseCharacter>();

        public ActionGoToCharacters()
        {
        }

        public override void Start()
        {
            base.Start();

            Dictionary<String, BaseCharacter> AllCharacters = GameController.Instance.GetAllCharacters();
            foreach (GoToCharacterData item in characterDatas)
            {
                BaseCharacter character;
                // Names missing from the dictionary are skipped without a log, so with three
                // entries and one unknown name only two characters are moved and awaited.
                if (!AllCharacters.TryGetValue(item.CharacterName, out character)) { continue; }
                _characters.Add(character);
                character.MovementController.MoveToTarget(item.Target, item.Speed, item.DirectionToLookAfter, false);
            }
        }

        public override void Update()
        {
            for (int i = 0; i < _characters.Count; i++)
            {
                BaseCharacter character = _characters[i];
                if(character == null) {
                    continue;
                }
                // The loop returns early if any character is still moving or has no
                // MovementController, and it ignores null entries. An empty list finishes on the
                // first Update.
                if (character.MovementController == null || character.MovementController.IsMoving)
                {
                    return;
                }
            }
            Finish();
        }
    }
}
