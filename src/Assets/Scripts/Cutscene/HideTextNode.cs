/*
 * Adds a hidetext step with no settings, built as a new ActionHideText.
 */
using System.Xml.Serialization;

namespace Assets.Scripts.Cutscene
{
    [System.Serializable]
    public class HideTextNode : ActionNode
    {
        public HideTextNode() : base()
        {
        }

        [XmlAttribute("type")]
        public override string Type
        {
            get
            {
                return "hidetext";
            }
            protected set
            {
            }
        }

        public override ActionBase GetAction(ActionStage parentStage)
        {
            // The action is returned as constructed; no wait flag or other value is set on it.
            return new ActionHideText();
        }
    }
}
