/*
 * Defines the serializable condition nodes that describe checks a cutscene can make. ConditionNode
 * is the base: its Type returns "BaseType" and its GetCondition returns null, so a node that
 * overrides neither yields no condition. Each subclass's GetCondition creates a fresh runtime
 * condition and copies its fields onto it without validation. Some subclasses override Type with
 * their own XML type string, while the quest, match-3 and training nodes keep the base value.
 */
using System;

using System.Xml.Serialization;

namespace Assets.Scripts.Cutscene
{

  //-----------------
  #region Animator Bool
  //-----------------
  [Serializable]
  [NodeGroup(NodeGroupAttribute.GroupConstants.CHARACTER)]
  public class AnimatorBoolNode : ConditionNode
  {
    [XmlAttribute("type")]
    public override string Type { get { return "animatorbool"; } protected set {} }
    [XmlElement("character")]
    public string CharacterName;
    [XmlElement("animation")]
    public string Animation;
    [XmlElement("value")]
    public bool Value;

    /// <summary>
    /// Copies the character, animation name and expected value onto a new
    /// ActionConditionAnimatorBool.
    /// </summary>
    public override ActionConditionBase GetCondition()
    {
      var condition = new ActionConditionAnimatorBool();
      condition.CharacterName = CharacterName;
      condition.Animation = Animation;
      condition.Value = Value;
      return condition;
    }
  }
  #endregion

  //--------------------------
  #region Building is complete
  //--------------------------
  [Serializable]
  [NodeGroup(NodeGroupAttribute.GroupConstants.BUILDING)]
  public class BuildingCompliteNode : ConditionNode
  {
    [XmlAttribute("type")]
    public override string Type { get { return "buildingcreated"; } protected set {} }
    [XmlElement("buildingname")]
    public string buildingName;
    /// <summary>
    /// Defaults to true when it is not set in the Inspector or XML. With no XmlElement attribute,
    /// it serializes under its field name.
    /// </summary>
    public bool isBuilded = true;

    /// <summary>
    /// The lower-case node fields map onto the condition's capitalised BuildingName and IsBuilded.
    /// </summary>
    public override ActionConditionBase GetCondition()
    {
      var condition = new ActionConditionBuildingComplite();
      condition.BuildingName = buildingName;
      condition.IsBuilded = isBuilded;
      return condition;
    }
  }
  #endregion

  //---------------------------
  #region Building current skin
  //---------------------------
  [Serializable]
  [NodeGroup(NodeGroupAttribute.GroupConstants.BUILDING)]
  public class BuildingCurrentSkinNode : ConditionNode
  {
    [XmlAttribute("type")]
    public override string Type { get { return "buildingcurrentskin"; } protected set {} }
    [XmlElement("buildingname")]
    public string buildingName;
    [XmlElement("buildingcurrentskin")]
    public string buildingCurrentSkin;

    /// <summary>
    /// Copies the building name and the expected skin name onto the condition.
    /// </summary>
    public override ActionConditionBase GetCondition()
    {
      var condition = new ActionConditionBuildingCurrentSkin();
      condition.BuildingName = buildingName;
      condition.BuildingCurrentSkin = buildingCurrentSkin;
      return condition;
    }
  }
  #endregion

  //------------------
  #region Quest complete
  //------------------
  [Serializable]
  [NodeGroup(NodeGroupAttribute.GroupConstants.QUESTS)]
  public class CompleteQuestConditionNode : ConditionNode
  {
    /// <summary>
    /// Neither field carries an Xml attribute, so both serialize as elements named QuestName and
    /// isComplete.
    /// </summary>
    public string QuestName;
    public bool isComplete;

    /// <summary>
    /// Passes the quest name and the expected completion state to ActionConditionCompleteQuest.
    /// </summary>
    public override ActionConditionBase GetCondition()
    {
      var condition = new ActionConditionCompleteQuest();
      condition.QuestName = QuestName;
      condition.isComplete = isComplete;
      return condition;
    }
  }
  #endregion

  //-----------
  #region Conditions
  //-----------
  [Serializable]
  public class ConditionNode : Node
  {
    /// <summary>
    /// Virtual so that subclasses can supply their own type string. The empty setter drops any
    /// value assigned during deserialization.
    /// </summary>
    [XmlAttribute("type")]
    public virtual string Type { get { return "BaseType"; } protected set { } }

    /// <summary>
    /// The base returns null, so a caller gets a condition only from subclasses that override this.
    /// </summary>
    public virtual ActionConditionBase GetCondition()
    {
      return null;
    }
  }
  #endregion

  //-------------------
  #region Level passed
  //-------------------
  [Serializable]
  [NodeGroup(NodeGroupAttribute.GroupConstants.MATCH3)]
  public class Match3LevelConditionNode : ConditionNode
  {
    public int LevelCount;
    public CompareType CompareType;

    /// <summary>
    /// Copies the level count and the comparison mode onto the condition.
    /// </summary>
    public override ActionConditionBase GetCondition()
    {
      var condition = new ActionConditionMatch3Level();
      condition.LevelCount = LevelCount;
      condition.CompareType = CompareType;
      return condition;
    }
  }
  #endregion


  //---------------------------
  #region TrainingCutsceneState
  //---------------------------
  [Serializable]
  [NodeGroup(NodeGroupAttribute.GroupConstants.TRAINING)]
  public class TrainingCutsceneConditionNode : ConditionNode
  {
    public string trainingItemKey;
    public Training.CutsceneState cutsceneState;

    /// <summary>
    /// Copies the training item key and the expected cutscene state onto
    /// ActionConditionTrainingCutscene.
    /// </summary>
    public override ActionConditionBase GetCondition()
    {
      var condition = new ActionConditionTrainingCutscene();
      condition.trainingItemKey = trainingItemKey;
      condition.cutsceneState = cutsceneState;

      return condition;
    }
  }
  #endregion


}
