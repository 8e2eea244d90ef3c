/*
 * Holds a tutorial step ID that GetAction hands to a new ActionAnalyticsTutorial when the cutscene
 * builds its actions.
 */
using System.Xml.Serialization;
using UnityEngine.Serialization;

namespace Assets.Scripts.Cutscene
{
    [NodeGroup("Analytics")]
    public class AnalyticsTutorialStepNode : ActionNode
    {
        /// <summary>
        /// Starts empty rather than null, so a node that is never given an ID passes an empty
        /// string.
        /// </summary>
        public string TutorialStepID = string.Empty;

        public AnalyticsTutorialStepNode() : base()
        {

        }

        public override ActionBase GetAction(ActionStage parentStage)
        {
            ActionAnalyticsTutorial action = new ActionAnalyticsTutorial();
            action.TutorialStepID = TutorialStepID;
            return action;
        }
    }
}
