/*
 * Serializable node in the Character group that builds an ActionAddActionStage. It copies the
 * character name, idle object, stage name and reset flag. These fields carry no XmlElement names,
 * so XmlSerializer uses the field names themselves as element names.
 */
namespace Assets.Scripts.Cutscene
{
    using UnityEngine;
    using System;
    using System.Xml.Serialization;

    [Serializable]
	[NodeGroup("Character")]
    public class AddActionStageNode : ActionNode
    {
		public string characterName;
		public string idleObject;
		public string stage;
        public bool reset;

        public override string Type
        {
            get
            {
                return "addactionstage";
            }
            protected set
            {
                ;
            }
        }

        public override ActionBase GetAction(ActionStage parentStage)
        {
            // Only these four fields are copied onto the new action.
            var action = new ActionAddActionStage();
			action.characterName = this.characterName;
			action.idleObject = this.idleObject;
			action.stage = this.stage;
            action.reset = this.reset;
            return action;
        }

    }
}
