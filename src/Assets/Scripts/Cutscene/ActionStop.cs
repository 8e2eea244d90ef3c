/*
 * Cutscene action that stops a named character and turns it to a given direction, completing
 * inside Start. The name may be supplied by the stage's owner when left empty. A missing character
 * simply finishes the action. The turn is applied either instantly or through the normal direction
 * change, chosen by the immediate flag, before the movement controller is force-stopped.
 */
namespace Assets.Scripts.Cutscene
{
    using CharacterSystem;

    internal class ActionStop : ActionBase
    {
        public string CharacterName;

        public int DirectionToLookAfter;

        public bool immediate = false;

        private MovementController _characterMoveController;

        public override void Start()
        {
            base.Start();

            // The owner is asked for a name only when none was configured and both the stage and
            // its owner exist.
            if (ParentStage != null && ParentStage.ActionOwner != null && string.IsNullOrEmpty(CharacterName))
            {
                ParentStage.ActionOwner.TryRenameCharacterName(ref CharacterName);
            }

            BaseCharacter character = GameController.Instance.GetCharacterByName(CharacterName);

            // An unknown name ends the action without error, so no later step sees a null
            // character.
            if (character == null)
            {
                Finish();
                return;
            }

            _characterMoveController = character.MovementController;

            if (immediate)
            {
                _characterMoveController.SetDirectionImmediate(DirectionToLookAfter);
            }
            else
            {
                _characterMoveController.SetDirection(DirectionToLookAfter);
            }

            // The direction is set before the stop, so the character ends facing
            // DirectionToLookAfter.
            _characterMoveController.ForceStop();

            Finish();
        }

        public override void Finish()
        {
            base.Finish();
        }

        public override void ForceFinish()
        {
            base.ForceFinish();
        }
    }
}
