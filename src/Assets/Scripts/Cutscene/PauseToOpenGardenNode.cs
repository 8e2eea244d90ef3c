/*
 * Adds a pause-to-open-garden step with no settings, whose GetAction returns an
 * ActionPauseToOpenGardenNode carrying only the wait flag.
 */
using System.Xml.Serialization;

namespace Assets.Scripts.Cutscene
{
	[System.Serializable]
	public class PauseToOpenGardenNode : ActionNode
	{
		public PauseToOpenGardenNode() : base() {
		}

		public override ActionBase GetAction(ActionStage parentStage)
		{
			ActionPauseToOpenGardenNode action = new ActionPauseToOpenGardenNode();
			action.DoNotWaitForFinish = DoNotWaitForFinish;
			return action;
		}
	}
}
