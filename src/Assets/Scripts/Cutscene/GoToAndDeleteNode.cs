/*
 * Extends GoToNode to build an ActionGoToAndDelete, under the type string gotoandremove.
 */
using System.Xml.Serialization;

namespace Assets.Scripts.Cutscene
{
    [System.Serializable]
    [NodeGroup("Move")]
    public class GoToAndDeleteNode : GoToNode
    {
        public GoToAndDeleteNode() : base()
        {
        }

        [XmlAttribute("type")]
        public override string Type
        {
            get
            {
                return "gotoandremove";
            }
            protected set
            {
            }
        }

        public override ActionBase GetAction(ActionStage parentStage)
        {
            ActionGoToAndDelete action = new ActionGoToAndDelete();
            action.DoNotWaitForFinish = DoNotWaitForFinish;
            action.CharacterName = CharacterName;
            action.Speed = Speed;
            // Only the character, speed and target are passed; DirectionToLookAfter and Time stay
            // on the node. The target uses height 0 with y on Z, e.g. x 2 and y 7 give (2, 0, 7).
            action.Target = new UnityEngine.Vector3(x, 0f, y);
            return action;
        }
    }
}
