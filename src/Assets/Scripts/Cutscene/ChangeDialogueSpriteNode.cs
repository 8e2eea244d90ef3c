/*
 * Turns a sprite change for a named dialogue object into an ActionChangeDialogueSprite, copying
 * the object name, sprite name, sprite type and wait flag.
 */
using System.Xml.Serialization;

namespace Assets.Scripts.Cutscene
{
    [System.Serializable]
    public class ChangeDialogueSpriteNode : ActionNode
    {
        [XmlElement("dialogueobjectname")]
        public string dialogueObjectName;

        [XmlElement("spritename")]
        public string spriteName;

        /// <summary>
        /// Assigned to the action without conversion, since both use DialogueGameObjectSpriteType;
        /// XmlSerializer writes the enum by member name, so renaming a member stops existing XML
        /// from reading back.
        /// </summary>
        [XmlElement("spritetype")]
        public DialogueGameObjectSpriteType spriteType;

        public ChangeDialogueSpriteNode() : base() {

        }

        [XmlAttribute("type")]
        public override string Type {
            get {
                return "changedialoguesprite";
            }
            protected set {
            }
        }

        public override ActionBase GetAction(ActionStage parentStage) {
            ActionChangeDialogueSprite action = new ActionChangeDialogueSprite();
            action.DoNotWaitForFinish = DoNotWaitForFinish;
            action.dialogueObjectName = dialogueObjectName;
            action.spriteName = spriteName;
            action.spriteType = spriteType;
            return action;
        }
    }
}
