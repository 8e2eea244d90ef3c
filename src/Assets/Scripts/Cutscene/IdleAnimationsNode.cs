/*
 * Gives a named character two lists of animation names, ToAdd and ToRemove, and passes them with
 * the wait flag to a new ActionIdleAnimations.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Assets.Scripts.Cutscene {    
    [System.Serializable]
    [NodeGroup("Character")]
    public class IdleAnimationsNode : ActionNode {
        [XmlElement("character")]
        public string Character;        
        /// <summary>
        /// No XmlElement attribute, so XmlSerializer names these elements ToAdd and ToRemove after
        /// the fields.
        /// </summary>
        public List<string> ToAdd = new List<string>();        
        public List<string> ToRemove = new List<string>();


        public IdleAnimationsNode() : base() {

        }

        [XmlAttribute("type")]
        public override string Type {
            get {
                return "idleanimations";
            }
            protected set {

            }
        }

        public override ActionBase GetAction(ActionStage parentStage) {
            ActionIdleAnimations action = new ActionIdleAnimations();
            action.DoNotWaitForFinish = DoNotWaitForFinish;
            action.Character = Character;
            // Both lists are handed over by reference, not copied.
            action.ToAdd = ToAdd;
            action.ToRemove = ToRemove;
            return action;
        }
    }
}
