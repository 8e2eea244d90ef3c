/*
 * Reuses all of GoToNode's fields but builds an ActionGoToPoint under the gotopoint type string.
 */
using System.Xml.Serialization;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
    [System.Serializable]
    [NodeGroup("Move")]
    public class GoToPointNode : GoToNode
    {
        public GoToPointNode() : base()
        {
        }

        [XmlAttribute("type")]
        public override string Type
        {
            get
            {
                return "gotopoint";
            }
            protected set
            {
            }
        }

        /// <summary>
        /// Repeats GoToNode.GetAction line for line with a different action class, so a field added
        /// to GoToNode must be copied here too.
        /// </summary>
        public override ActionBase GetAction(ActionStage parentStage)
        {
            ActionGoToPoint action = new ActionGoToPoint();
            action.DoNotWaitForFinish = DoNotWaitForFinish;
            action.CharacterName = CharacterName;
            action.DirectionToLookAfter = DirectionToLookAfter;
            action.Speed = Speed;
            action.Time = Time;
            action.Target = new UnityEngine.Vector3(x, 0f, y);
            return action;
        }
    }
}
