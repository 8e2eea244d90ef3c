/*
 * Defines a show node and a hide node that each pass a stage name, read from a stagename element,
 * to their own action: ShowFueNode builds an ActionShowFUE and HideFueNode builds an
 * ActionHideFUE. Neither copies DoNotWaitForFinish, so both actions keep their own default for it.
 */
using System.Xml.Serialization;

namespace Assets.Scripts.Cutscene {
    [System.Serializable]
    [NodeGroup("Fue")]
    public class ShowFueNode : ActionNode {
        /// <summary>
        /// Stays null when the stagename element is absent, and is written straight into the
        /// action's _stageName field.
        /// </summary>
        [XmlElement("stagename")]
        public string stageName;

        public ShowFueNode() : base()
        {
        }

        [XmlAttribute("type")]
        public override string Type
        {
            get
            {
                return "showfue";
            }
            protected set
            {
            }
        }

        public override ActionBase GetAction(ActionStage parentStage)
        {
            ActionShowFUE action = new ActionShowFUE();
            action._stageName = stageName;
            return action;
        }
    }

    [System.Serializable]
    [NodeGroup("Fue")]
    public class HideFueNode : ActionNode
    {
        /// <summary>
        /// Read from the same stagename element name as in ShowFueNode.
        /// </summary>
        [XmlElement("stagename")]
        public string stageName;

        public HideFueNode() : base()
        {
        }

        [XmlAttribute("type")]
        public override string Type
        {
            get
            {
                return "hidefue";
            }
            protected set
            {
            }
        }

        public override ActionBase GetAction(ActionStage parentStage)
        {
            ActionHideFUE action = new ActionHideFUE();
            action._stageName = stageName;
            return action;
        }
    }
}
