/*
 * Passes a list of positions and a list of directions, plus the character, end direction, speed
 * and time, to a new ActionGoToRandomPoint.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
    [System.Serializable]
    [NodeGroup("Move")]
    public class GoToRandomPointNode : ActionNode
    {
        [XmlElement("character")]
        public string CharacterName;
        [XmlElement("directiontolookafter")]
        public int DirectionToLookAfter;
        [XmlElement("speed")]
        public float Speed;
        [XmlElement("time")]
        public float Time;
        [XmlArray("directions")]
        public List<int> directions = new List<int>();
        /// <summary>
        /// Entries are full Vector3 values, so unlike GoToNode no height of 0 is forced;
        /// XmlSerializer writes the x, y and z fields of each one.
        /// </summary>
        [XmlArray("points")]
        public List<Vector3> points = new List<Vector3>();

        public GoToRandomPointNode() : base()
        {
        }

        [XmlAttribute("type")]
        public override string Type
        {
            get
            {
                return "gotorandompoint";
            }
            protected set
            {
            }
        }

        public override ActionBase GetAction(ActionStage parentStage)
        {
            ActionGoToRandomPoint action = new ActionGoToRandomPoint();
            action.DoNotWaitForFinish = DoNotWaitForFinish;
            action.CharacterName = CharacterName;
            action.DirectionToLookAfter = DirectionToLookAfter;
            // Both lists are assigned by reference, not copied, so later edits on either side show
            // up in the other.
            action.points = points;
            action.directions = directions;
            action.Speed = Speed;
            action.Time = Time;
            return action;
        }
    }
}
