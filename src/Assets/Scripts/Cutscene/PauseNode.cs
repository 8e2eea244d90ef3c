/*
 * Turns a pause step into an ActionPause, passing a float duration, a wait-for-any-key flag and
 * the wait flag.
 */
using System.Xml.Serialization;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
	[System.Serializable]
	public class PauseNode : ActionNode
	{
		[XmlElement("duration")]
		public float Duration;

		/// <summary>
		/// Read from the pressanykey element and copied to the action's WaitForAnyKey.
		/// </summary>
		[XmlElement("pressanykey")]
		public bool WaitForAnyKey;

		public PauseNode() : base()
		{
		}

		[XmlAttribute("type")]
		public override string Type
		{
			get
			{
				return "pause";
			}
			protected set
			{
			}
		}

		public override ActionBase GetAction(ActionStage parentStage)
		{
			ActionPause action = new ActionPause();
			action.DoNotWaitForFinish = DoNotWaitForFinish;
			action.Duration = Duration;
			action.WaitForAnyKey = WaitForAnyKey;
			return action;
		}
	}
}
