/*
 * Passes a character name and an enable flag, read from the character and enable elements, to a
 * new ActionIdleEnable together with the wait flag.
 */
using System.Xml.Serialization;

namespace Assets.Scripts.Cutscene {
    [System.Serializable]
    [NodeGroup("Character")]
    public class IdleEnableNode : ActionNode {
        [XmlElement("character")]
        public string Character;
        /// <summary>
        /// Stays false when the enable element is absent, since bool fields start false.
        /// </summary>
        [XmlElement("enable")]
        public bool enable;

        public IdleEnableNode() : base() {

        }

        [XmlAttribute("type")]
        public override string Type {
            get {
                return "idleenable";
            }
            protected set {

            }
        }

        public override ActionBase GetAction(ActionStage parentStage) {
            ActionIdleEnable action = new ActionIdleEnable();
            action.DoNotWaitForFinish = DoNotWaitForFinish;
            action.Character = Character;
            action.enable = enable;
            return action;
        }
    }
}
