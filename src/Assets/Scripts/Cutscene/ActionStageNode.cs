/*
 * Holds one cutscene stage read from XML and turns its ordered action nodes into runtime actions
 * queued on an ActionStage.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;


namespace Assets.Scripts.Cutscene
{
  [XmlRoot("stage")]
  public class ActionStageNode : Node, IActionsContainer
  {
    public bool enable = true;
    [XmlAttribute("name")]
    public string stageName = "stage";
    [XmlElement("")]
    public List<ActionNode> action = new List<ActionNode>();

    public void SetActions(ActionStage stage)
    {
      for(int i = 0; i < action.Count; i++)
      {
        var acton = action[i].GetAction(stage);
        // A node that returns null adds nothing. Kept actions are queued in list order and linked
        // back to their stage.
        if (acton != null)
        {
          stage.ActionQueue.Add(acton);
          acton.ParentStage = stage;
        }
      }
    }
  }
}
