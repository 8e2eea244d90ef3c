/*
 * Sends a character toward a point given by name rather than by coordinates: GetAction copies the
 * character, end direction, speed, time and point name into an ActionGoToNamedPoint.
 */
using System.Xml.Serialization;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
    [System.Serializable]
    [NodeGroup("Move")]
    public class GoToNamedPointNode : ActionNode
    {
        [XmlElement("character")]
        public string CharacterName;
        [XmlElement("directiontolookafter")]
        [Tooltip("-1 - current\n0 - S\n1 - SW\n2 - W\n3 - NW\n4 - N\n5 - NE\n6 - E\n7 - SE")]
        public int DirectionToLookAfter;
        [XmlElement("pointname")]
        public string pointName;
        /// <summary>
        /// Read from the speed element; it stays 0 when that element is absent.
        /// </summary>
        [XmlElement("speed")]
        public float Speed;
        [XmlElement("time")]
        [Tooltip("unused")]
        public float Time;

        public GoToNamedPointNode() : base()
        {
        }

        [XmlAttribute("type")]
        public override string Type
        {
            get
            {
                return "gotonamedpoint";
            }
            protected set
            {
            }
        }

        public override ActionBase GetAction(ActionStage parentStage)
        {
            ActionGoToNamedPoint action = new ActionGoToNamedPoint();
            action.DoNotWaitForFinish = DoNotWaitForFinish;
            action.CharacterName = CharacterName;
            action.DirectionToLookAfter = DirectionToLookAfter;
            action.Speed = Speed;
            action.Time = Time;
            // Target here is the point's name string, not a position, so no coordinates are built
            // as they are in GoToNode.
            action.Target = pointName;
            return action;
        }
    }
}
