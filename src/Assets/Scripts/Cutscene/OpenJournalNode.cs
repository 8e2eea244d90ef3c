/*
 * Passes an openJournal flag, false by default, and the wait flag from cutscene data to a new
 * ActionOpenJournal.
 */
using System.Xml.Serialization;

namespace Assets.Scripts.Cutscene
{
	[System.Serializable]
	public class OpenJournalNode : ActionNode
	{
		[XmlElement("openjournal")]
		public bool openJournal = false;

		public OpenJournalNode() : base()
		{
		}

		[XmlAttribute("type")]
		public override string Type {
			get {
				// Unlike the other type strings here, this one has a capital J.
				return "openJournal";
			}
			protected set {
			}
		}

		public override ActionBase GetAction(ActionStage parentStage)
		{
			ActionOpenJournal action = new ActionOpenJournal();
			action.DoNotWaitForFinish = DoNotWaitForFinish;
			action.openJournal = openJournal;
			return action;
		}
	}
}
