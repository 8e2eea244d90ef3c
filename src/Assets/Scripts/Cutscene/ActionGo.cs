/*
 * Starts a named character's navigation agent and finishes within the same Start call, so the
 * stage never waits for the character to arrive. A name with no matching character simply
 * finishes.
 */
namespace Assets.Scripts.Cutscene
{
    using CharacterSystem;

    public class ActionGo : ActionBase
    {
        public bool WaitForAnyKey;
        public string characterName;

        public ActionGo()
        {
        }

        public override void Start()
        {
            base.Start();
            BaseCharacter character = GameController.Instance.GetCharacterByName(characterName);
            if (character == null)
            {
                Finish();
                return;
            }
            MovementController characterMoveController = character.MovementController;
            characterMoveController.AgentGo();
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
