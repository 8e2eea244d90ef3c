/*
 * Adds a dailyreward step with no settings of its own, built as a new ActionDailyReward.
 */
using System.Xml.Serialization;

namespace Assets.Scripts.Cutscene
{
    [System.Serializable]
    public class DailyRewardNode : ActionNode
    {
        public DailyRewardNode() : base() { }

        [XmlAttribute("type")]
        public override string Type
        {
            get
            {
                return "dailyreward";
            }
            protected set
            {
            }
        }

        public override ActionBase GetAction(ActionStage parentStage)
        {
            // No fields are copied, not even DoNotWaitForFinish, so the action keeps its own
            // defaults.
            return new ActionDailyReward();
        }
    }
}
