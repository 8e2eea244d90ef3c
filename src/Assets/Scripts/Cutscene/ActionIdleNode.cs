/*
 * XML stage entry that holds lists of condition and action nodes under a stage name and weight.
 * SetActions turns each node into its runtime object and attaches it to a given ActionStage.
 * Conditions are attached first, then actions, each list in document order.
 */
namespace Assets.Scripts.Cutscene
{
    using System.Collections.Generic;
    using System.Xml.Serialization;

	[XmlRoot("stage")]
    public class ActionIdleNode : Node, IActionsContainer
    {
        [XmlAttribute("weight")]
        public int weight;

        [XmlAttribute("name")]
        public string stageName = "idle";

        [XmlElement("")]
        public List<ConditionNode> condition = new List<ConditionNode>();

        [XmlElement("")]
        public List<ActionNode> action = new List<ActionNode>();

        public void SetActions(ActionStage stage)
        {
            for (int i = 0; i < condition.Count; i++)
            {
                ActionConditionBase cond = condition[i].GetCondition();

                // Nodes whose GetCondition returns null are skipped, so the stage can end up with
                // fewer conditions than the list holds.
                if (cond != null)
                {
                    stage.Conditions.Add(cond);
                    cond.ParentStage = stage;
                }
            }

            for (int i = 0; i < action.Count; i++)
            {
                // ActionNode.GetAction returns null unless a subtype overrides it. Such nodes add
                // nothing to the queue.
                ActionBase act = action[i].GetAction(stage);
 
                if (act != null)
                {
                    // Queue order follows list order, so the XML order of actions is the order
                    // they are queued.
                    stage.ActionQueue.Add(act);
                    act.ParentStage = stage;
                }
            }
        }
    }
}
