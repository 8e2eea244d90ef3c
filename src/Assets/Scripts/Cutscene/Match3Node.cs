/*
 * Holds a match-3 step as a level key, a level number and a type, and copies these with the wait
 * flag into a new ActionMatch3.
 */
namespace Assets.Scripts.Cutscene
{
    public class Match3Node : ActionNode
    {
        public string levelKey;
        public int levelNum;
        /// <summary>
        /// Starts as Event, so a node whose type is never set builds an Event action.
        /// </summary>
        public Match3Engine.Match3Type type = Match3Engine.Match3Type.Event;

        public Match3Node()
        {

        }

        public override ActionBase GetAction(ActionStage parentStage)
        {
            ActionMatch3 action = new ActionMatch3();
            action.type = type;
            action.levelKey = levelKey;
            action.levelNum = levelNum;
            action.DoNotWaitForFinish = DoNotWaitForFinish;
            return action;
        }
    }
}
