/*
 * Unity asset that describes a cutscene as XML stages and builds runtime ActionStage objects from
 * them. GetActionStages adds only enabled stages, in list order. GetStageByName builds the named
 * stage whether or not it is enabled, and it also sets the stage's Name.
 */
using System.Xml.Serialization;
using UnityEngine;
using System.Collections.Generic;


namespace Assets.Scripts.Cutscene
{
  [CreateAssetMenu(menuName = "QuestObject")]
  [XmlRoot("cutscene")]
  public class QuestObject : ScriptableObject, IStagesContainer
  {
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

    /// <summary>
    /// Kept out of the XML, so it must be set in code or the Inspector.
    /// </summary>
    [XmlIgnore]
    public string areaId;

    [XmlAttribute("name")]
    public string cutSceneName = "cutscene1";
    [XmlElement("")]
    public List<ActionStageNode> stage = new List<ActionStageNode>();

    public void GetActionStages(ref List<ActionStage> stages)
    {
      for(int i = 0; i < stage.Count; i++)
      {
        // Disabled stages are skipped entirely, so they produce no ActionStage.
        if (!stage[i].enable)
          continue;
        var actionStage = new ActionStage();
        stage[i].SetActions(actionStage);
        stages.Add(actionStage);
      }
    }

    public ActionStage GetStageByName(string stageName)
    {
      // A missing name leaves stageNode null and SetActions throws. Duplicate names resolve to the
      // first match.
      var stageNode = stage.Find(s => s.stageName == stageName);
      var actionStage = new ActionStage();
      stageNode.SetActions(actionStage);
      actionStage.Name = stageNode.stageName;
      return actionStage;
    }
  }
}
