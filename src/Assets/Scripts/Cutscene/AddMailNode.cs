/*
 * Serializable node in the Mail group that builds an ActionAddMailNode carrying a mail name and
 * the don't-wait flag. The mail name is stored under its field name, with an empty default.
 */
namespace Assets.Scripts.Cutscene
{
    using System;
    using System.Xml.Serialization;

    [Serializable]
	[NodeGroup("Mail")]
	public class AddMailNode : ActionNode
	{
		public string mailName = string.Empty;

		[XmlAttribute("type")]
		public override string Type
		{
			get
			{
				return "addmail";
			}
			protected set
			{
				;
			}
		}

		public override ActionBase GetAction(ActionStage parentStage)
		{
			var action = new ActionAddMailNode();
            action.DoNotWaitForFinish = DoNotWaitForFinish;
            action.mailName = mailName;
            return action;
		}
	}
}
