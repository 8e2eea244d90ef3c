/*
 * Unity asset that holds a named list of idle stages, can be read from XML, and builds runtime
 * ActionStage objects from them. GetActionStages converts every stage in list order, and
 * GetStageByName builds a single one. Both copy the stage's weight and name onto the result.
 */
using System.Xml.Serialization;
using UnityEngine;
using System.Collections.Generic;


namespace Assets.Scripts.Cutscene
{
  [CreateAssetMenu(menuName = "IdleObject")]
  [XmlRoot("idle")]
  public class IdleObject : ScriptableObject, IStagesContainer
  {
    /// <summary>
    /// Hides the inherited Unity name behind XmlIgnore so XmlSerializer skips it; reads and writes
    /// still go to the base object.
    /// </summary>
    [XmlIgnore]
    public new string name
    {
      get {
        return base.name;
      }
      set {
        base.name = value;
      }
    }

    [XmlIgnore]
    public new HideFlags hideFlags
    {
      get {
        return base.hideFlags;
      }
      set {
        base.hideFlags = value;
      }
    }

    [XmlAttribute("name")]
    public string cutSceneName = "idle1";
    [XmlElement("")]
    public List<ActionIdleNode> stage = new List<ActionIdleNode>();

    /// <summary>
    /// Only appends to the list it is given and checks no enable flag. One ActionStage is added per
    /// idle node.
    /// </summary>
    public void GetActionStages(ref List<ActionStage> stages)
    {
      for(int i = 0; i < stage.Count; i++)
      {
        var actionStage = new ActionStage();
        stage[i].SetActions(actionStage);
        actionStage.Weight = stage[i].weight;
        actionStage.Name = stage[i].stageName;
        stages.Add(actionStage);
      }
    }

    public ActionStage GetStageByName(string stageName)
    {
      // Find returns null when no stage has this name, and SetActions below would then throw, so a
      // matching name must exist. When names repeat, the first match is used.
      var stageNode = stage.Find(s => s.stageName == stageName);
      var actionStage = new ActionStage();
      stageNode.SetActions(actionStage);
      actionStage.Weight = stageNode.weight;
      actionStage.Name = stageNode.stageName;
      return actionStage;
    }
  }
}
