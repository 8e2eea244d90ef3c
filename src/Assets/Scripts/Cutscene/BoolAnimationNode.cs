/*
 * Extends AnimationNode with one bool, written as setboolparametr, and builds an
 * ActionBoolAnimation from it.
 */
using System.Xml.Serialization;

namespace Assets.Scripts.Cutscene
{
	[System.Serializable]
	[NodeGroup("Character")]
	public class BoolAnimationNode : AnimationNode
	{
		[XmlElement("setboolparametr")]
		public bool IsPlayAnimation;

		public BoolAnimationNode() : base() {}

		[XmlAttribute("type")]
		public override string Type
		{
			get
			{
				return "boolanimation";
			}
			protected set
			{
			}
		}

		public override ActionBase GetAction(ActionStage parentStage)
		{
			// Only four inherited values are passed here; PlayCount, PlayInReverse and Time stay
			// on the node and are not given to this action.
			ActionBoolAnimation action = new ActionBoolAnimation();
			action.DoNotWaitForFinish = DoNotWaitForFinish;
			action.CharacterName = CharacterName;
			action.DirectionToLook = DirectionToLook;
			action.Animation = Animation;
			action.IsPlayAnimation = IsPlayAnimation;
			return action;
		}
	}
}
