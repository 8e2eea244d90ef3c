/*
 * Passes a list of point names and a list of directions, plus the character, end direction, speed
 * and time, to a new ActionGoToRandomNamedPoint.
 */
using System.Xml.Serialization;
using UnityEngine;
using System.Collections.Generic;

namespace Assets.Scripts.Cutscene
{
    [System.Serializable]
    [NodeGroup("Move")]
    public class GoToRandomNamedPointNode : ActionNode
    {
        [XmlElement("character")]
        public string CharacterName;
        [XmlElement("directiontolookafter")]
        public int DirectionToLookAfter;
        [XmlElement("speed")]
        public float Speed;
        [XmlElement("time")]
        public float Time;
        /// <summary>
        /// XmlArray wraps the entries in one directions element; with no XmlArrayItem given, each
        /// int is written as an int element.
        /// </summary>
        [XmlArray("directions")]
        public List<int> directions = new List<int>();
        [XmlArray("points")]
        public List<string> points = new List<string>();

        public GoToRandomNamedPointNode() : base()
        {
        }

        [XmlAttribute("type")]
        public override string Type
        {
            get
            {
                return "gotorandomnamedpoint";
            }
            protected set
            {
            }
        }

        public override ActionBase GetAction(ActionStage parentStage)
        {
            ActionGoToRandomNamedPoint action = new ActionGoToRandomNamedPoint();
            action.DoNotWaitForFinish = DoNotWaitForFinish;
            action.CharacterName = CharacterName;
            action.DirectionToLookAfter = DirectionToLookAfter;
            // Both lists are shared by reference, so the action works on the node's own list
            // instances.
            action.points = points;
            action.directions = directions;
            action.Speed = Speed;
            action.Time = Time;
            return action;
        }
    }
}
