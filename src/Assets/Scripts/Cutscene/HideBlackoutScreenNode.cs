/*
 * Adds a hideblackoutscreen step with no settings, built as a new ActionHideBlackoutScreen.
 */
using System.Xml.Serialization;

namespace Assets.Scripts.Cutscene
{
    [System.Serializable]
    public class HideBlackoutScreenNode : ActionNode
    {
        public HideBlackoutScreenNode() : base()
        {
        }

        [XmlAttribute("type")]
        public override string Type
        {
            get
            {
                return "hideblackoutscreen";
            }
            protected set
            {
            }
        }

        public override ActionBase GetAction(ActionStage parentStage)
        {
            // Nothing is copied from the node, not even DoNotWaitForFinish, so the action keeps
            // its own defaults.
            return new ActionHideBlackoutScreen();
        }
    }
}
