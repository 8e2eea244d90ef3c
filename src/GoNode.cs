/*
 * Declared outside any namespace, so it imports Assets.Scripts.Cutscene for ActionNode; it passes
 * a character name and the wait flag to a new ActionGo.
 */
using System.Xml.Serialization;
using Assets.Scripts.Cutscene;

[System.Serializable]
[NodeGroup("Move")]
public class GoNode : ActionNode
{
    /// <summary>
    /// Read from the character element; the field is lowercase here, unlike CharacterName in the
    /// other move nodes.
    /// </summary>
    [XmlElement("character")]
    public string characterName;
    public GoNode() : base()
    {
    }

    [XmlAttribute("type")]
    public override string Type
    {
        get
        {
            return "goto";
        }
        protected set
        {
        }
    }

    public override ActionBase GetAction(ActionStage parentStage)
    {
        ActionGo action = new ActionGo();
        action.DoNotWaitForFinish = DoNotWaitForFinish;
        action.characterName = characterName;
        return action;
    }
}
