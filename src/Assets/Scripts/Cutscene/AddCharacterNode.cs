/*
 * Serializable node in the Character group that describes placing a character prefab at a
 * position, with an optional starting direction. GetAction copies every field onto a new
 * ActionAddCharacter, packing the three position floats into one Vector3. The direction settings
 * and the don't-wait flag pass through unchanged.
 */
namespace Assets.Scripts.Cutscene
{
    using UnityEngine;
    using System;
    using System.ComponentModel;
    using System.Xml.Serialization;

    [Serializable]
	[NodeGroup("Character")]
    public class AddCharacterNode : ActionNode
    {
        /// <summary>
        /// DefaultValue("") lets XmlSerializer leave out the element when no prefab name is set.
        /// </summary>
        [XmlElement("characterprefabname"), DefaultValue("")]
        public string characterPrefabName;

        [XmlElement("charactername")]
        public string characterName;

        [XmlElement("positionx")]
        public float positionx;

        [XmlElement("positiony")]
        public float positiony;

		[XmlElement("positionUp")]
		public float positionUp;

		/// <summary>
		/// Carried to the action together with startDirection and immediate.
		/// </summary>
		[XmlElement("applyStartDirection")]
		public bool applyStartDirection;

		[Tooltip("-1 - current\n" +
				 "0 - S\n" +
                 "1 - SW\n" +
                 "2 - W\n" +
                 "3 - NW\n" +
                 "4 - N\n" +
                 "5 - NE\n" +
                 "6 - E\n" +
                 "7 - SE")]
		[XmlElement("startDirection")]
		public int startDirection;

		[Tooltip("Immediate rotate to startDirection")]
		[XmlElement("immediate")]
		public bool immediate;
		
		[XmlAttribute("type")]
        public override string Type
        {
            get
            {
                return "addcharacter";
            }
            // The setter discards its value, so the tag always comes from the getter.
            protected set
            {
                ;
            }
        }

        public override ActionBase GetAction(ActionStage parentStage)
        {
            var action = new ActionAddCharacter();
            action.characterName = characterName;
            action.characterPrefabName = characterPrefabName;
            // The XML y value becomes the vector's z and positionUp its y. For example, positionx
            // 4, positiony 7 and positionUp 0 give (4, 0, 7).
            action.characterPosition = new Vector3(positionx, positionUp, positiony);
            action.DoNotWaitForFinish = DoNotWaitForFinish;
			action.applyStartDirection = applyStartDirection;
			action.startDirection = startDirection;
			action.immediate = immediate;
			return action;
        }

    }
}
