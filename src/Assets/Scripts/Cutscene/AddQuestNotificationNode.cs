/*
 * Turns a quest notification step stored as cutscene XML into a runtime
 * ActionAddQuestNotification, copying the duration, quest name, animation side and wait flag into
 * the new action.
 */
using System.Xml.Serialization;

namespace Assets.Scripts.Cutscene
{
    [System.Serializable]
    public class AddQuestNotificationNode : ActionNode
    {
        [XmlElement("duration")]
        public float duration;
		[XmlElement("animationtype")]
		public AddQuestNotificationNode.AnimationType animationType;
		[XmlElement("name")]
		public string newQuestName = string.Empty;

		public AddQuestNotificationNode() : base()
		{
		}

		[XmlAttribute("type")]
		public override string Type {
			get {
				return "addquestnotification";
			}
			protected set {
			}
		}

		public override ActionBase GetAction(ActionStage parentStage)
		{
			ActionAddQuestNotification action = new ActionAddQuestNotification();

			action.DoNotWaitForFinish = DoNotWaitForFinish;
			action.duration = duration;
			action.newQuestName = newQuestName;
			// A plain cast by underlying value, so the two AnimationType enums must keep the same
			// member order; here Left is 0 and Right is 1.
			action.animationType = (ActionAddQuestNotification.AnimationType)animationType;
			return action;
		}

		public enum AnimationType
		{
			Left,
			Right
		}
	}
}
