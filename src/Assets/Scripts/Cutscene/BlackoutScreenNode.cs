/*
 * Turns a blackout-screen step into an ActionBlackoutScreen, passing the text key, the integer
 * duration and the wait flag.
 */
using System.ComponentModel;
using System.Xml.Serialization;

namespace Assets.Scripts.Cutscene
{
    [System.Serializable]
    public class BlackoutScreenNode : ActionNode
    {
        /// <summary>
        /// DefaultValue("") only makes XmlSerializer skip writing textkey when it is empty; it does
        /// not assign the field, so a new node starts with null.
        /// </summary>
        [XmlElement("textkey")]
        [DefaultValue("")]
        public string TextKey;

        [XmlElement("duration")]
        public int Duration;

        public BlackoutScreenNode() : base()
        {
        }

        [XmlAttribute("type")]
        public override string Type
        {
            get
            {
                return "blackoutscreen";
            }
            protected set
            {
            }
        }

        public override ActionBase GetAction(ActionStage parentStage)
        {
            ActionBlackoutScreen action = new ActionBlackoutScreen();

            action.DoNotWaitForFinish = DoNotWaitForFinish;
            action.TextKey = TextKey;
            action.Duration = Duration;
            return action;
        }
    }
}
