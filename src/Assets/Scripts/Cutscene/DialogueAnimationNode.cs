/*
 * Maps a dialogue object animation step to an ActionDialogueAnimation, copying the object name, an
 * action type, a string value and the wait flag.
 */
using System.Xml.Serialization;

namespace Assets.Scripts.Cutscene
{
    [System.Serializable]
    [NodeGroup("Character")]
    public class DialogueAnimationNode : ActionNode
    {
        [XmlElement("dialogueobjectname")]
        public string dialogueObjectName;

        /// <summary>
        /// Stored as an element named type, while the Type property below is an attribute with that
        /// name, so XmlSerializer keeps the two apart.
        /// </summary>
        [XmlElement("type")]
        public DialogueObjectActionType type;

        [XmlElement("actionvalue")]
        public string actionValue;

        public DialogueAnimationNode() : base()
        {
        }

        [XmlAttribute("type")]
        public override string Type {
            get {
                return "dialogueanimation";
            }
            protected set {
            }
        }

        public override ActionBase GetAction(ActionStage parentStage)
        {
            ActionDialogueAnimation action = new ActionDialogueAnimation();

            action.DoNotWaitForFinish = DoNotWaitForFinish;
            action.dialogueObjectName = dialogueObjectName;
            action.type = type;
            action.actionValue = actionValue;
            return action;
        }
    }
}
