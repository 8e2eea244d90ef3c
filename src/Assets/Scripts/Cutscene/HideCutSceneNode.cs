/*
 * Adds a hidecutscene step with no settings, grouped under CutScene and built as a new
 * ActionHideCutScene.
 */
using System.Xml.Serialization;


namespace Assets.Scripts.Cutscene
{
    [System.Serializable]
    [NodeGroup("CutScene")]
    public class HideCutSceneNode : ActionNode
    {
        public HideCutSceneNode() : base()
        {
        }

        [XmlAttribute("type")]
        public override string Type
        {
            get
            {
                return "hidecutscene";
            }
            protected set
            {
            }
        }

        public override ActionBase GetAction(ActionStage parentStage)
        {
            // No node values are passed, so DoNotWaitForFinish keeps the action's own default.
            return new ActionHideCutScene();
        }
    }
}
