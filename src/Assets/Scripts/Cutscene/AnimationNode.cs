/*
 * Converts character animation settings from cutscene data into runtime actions. AnimationNode
 * builds an ActionAnimation, and AnimWithDirectionNode reuses every inherited field but builds an
 * ActionAnimWithDirection. Since AnimWithDirectionNode does not override Type, it reports the same
 * "animation" string as its base.
 */
using System.Xml.Serialization;

namespace Assets.Scripts.Cutscene
{
	/// <summary>
	/// This GetAction repeats the assignments instead of calling the base, so any field added to
	/// AnimationNode has to be copied in both methods.
	/// </summary>
	public class AnimWithDirectionNode : AnimationNode
	{
		public AnimWithDirectionNode() : base() { }

		public override ActionBase GetAction(ActionStage parentStage)
		{
			ActionAnimWithDirection action = new ActionAnimWithDirection();
			action.DoNotWaitForFinish = DoNotWaitForFinish;
			action.CharacterName = CharacterName;
			action.DirectionToLook = DirectionToLook;
			action.Animation = Animation;
			action.PlayCount = PlayCount;
			action.PlayInReverse = PlayInReverse;
			action.Time = Time;
			return action;
		}
	}

	[System.Serializable]
	[NodeGroup("Character")]
	public class AnimationNode : ActionNode
	{
		[XmlElement("character")]
		public string CharacterName;
		[XmlElement("directiontolookafter")]
		public int DirectionToLook;
		[XmlElement("animation")]
		public string Animation;
		[XmlElement("playinreverse")]
		public bool PlayInReverse;
		[XmlElement("time")]
		public float Time;
		/// <summary>
		/// Starts at 1, so XML without a playcount element leaves 1 rather than 0.
		/// </summary>
		[XmlElement("playcount")]
		public int PlayCount = 1;

		public AnimationNode() : base()
		{
		}

		[XmlAttribute("type")]
		public override string Type
		{
			get
			{
				return "animation";
			}
			protected set
			{
			}
		}

		public override ActionBase GetAction(ActionStage parentStage)
		{
			ActionAnimation action = new ActionAnimation();
			action.DoNotWaitForFinish = DoNotWaitForFinish;
			action.CharacterName = CharacterName;
			action.DirectionToLook = DirectionToLook;
			action.Animation = Animation;
			action.PlayCount = PlayCount;
			action.PlayInReverse = PlayInReverse;
			action.Time = Time;
			return action;
		}
	}
}
