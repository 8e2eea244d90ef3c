/*
 * Serializable cutscene node that adds a character together with a named box. Its XML-bound fields
 * become an ActionAddCharacterWithBox at run time: GetAction copies each field across and packs
 * the three position floats into one Vector3.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;
using UnityEngine;
using Assets.Scripts.Cutscene;

[Serializable]
[NodeGroup("Character")]
public class AddCharacterWithBoxNode : ActionNode
{
    /// <summary>
    /// DefaultValue("") lets XmlSerializer leave out this element when the prefab name is empty.
    /// </summary>
    [XmlElement("characterprefabname"), DefaultValue("")]
    public string characterPrefabName;
    [XmlElement("boxname")]
    public string boxName;
    [XmlElement("charactername")]
    public string characterName;
    [XmlElement("direction")]
    public int direction;
    [XmlElement("positionx")]
    public float positionx;
    [XmlElement("positiony")]
    public float positiony;
    [XmlElement("positionUp")]
    public float positionUp;

    [XmlAttribute("type")]
    public override string Type
    {
        get
        {
            return "addcharacterwithbox";
        }
        // The setter discards whatever it is given, so reading the type attribute back never
        // changes the tag; it always comes from the getter.
        protected set
        {
            ;
        }
    }

    public override ActionBase GetAction(ActionStage parentStage)
    {
        var action = new ActionAddCharacterWithBox();
        action.characterName = characterName;
        action.characterPrefabName = characterPrefabName;
        action.boxName = boxName;
        action.direction = direction;
        // The XML y value goes into the vector's z and positionUp into its y. For example,
        // positionx 2, positiony 5 and positionUp 1 give (2, 1, 5).
        action.characterPosition = new Vector3(positionx, positionUp, positiony);
        action.DoNotWaitForFinish = DoNotWaitForFinish;
        return action;
    }
}
