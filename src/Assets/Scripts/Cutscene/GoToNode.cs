/*
 * Moves a named character to fixed coordinates: GetAction copies the character, end direction,
 * speed and time, and builds the target from targetx and targety. GoToPointNode and
 * GoToAndDeleteNode derive from it but build other actions.
 */
using System.Xml.Serialization;
using UnityEngine;
using System;

namespace Assets.Scripts.Cutscene
{
    [System.Serializable]
    [NodeGroup("Move")]
    public class GoToNode : ActionNode
    {
        [XmlElement("character")]
        public string CharacterName;
        [XmlElement("directiontolookafter")]
        public int DirectionToLookAfter;
        /// <summary>
        /// A ground-plane pair: targetx becomes the X axis and targety the Z axis of the target.
        /// </summary>
        [XmlElement("targetx")]
        public float x;
        [XmlElement("targety")]
        public float y;
        [XmlElement("speed")]
        public float Speed;
        [XmlElement("time")]
        public float Time;

        public GoToNode() : base()
        {
        }

        [XmlAttribute("type")]
        public override string Type
        {
            get
            {
                return "goto";
            }
            protected set
            {
            }
        }

        public override ActionBase GetAction(ActionStage parentStage)
        {
            ActionGoTo action = new ActionGoTo();
            action.DoNotWaitForFinish = DoNotWaitForFinish;
            action.CharacterName = CharacterName;
            action.DirectionToLookAfter = DirectionToLookAfter;
            action.Speed = Speed;
            action.Time = Time;
            // Height is always 0 here; x 2.5 and y -3 give (2.5, 0, -3).
            action.Target = new UnityEngine.Vector3(x, 0f, y);
            return action;
        }
    }
}
