/*
 * Serializable node tagged "addquest" that stores a new quest name. It keeps the base GetAction,
 * so SetActions adds no action for it.
 */
namespace Assets.Scripts.Cutscene
{
    using UnityEngine;
    using System;
    using System.Xml.Serialization;

    [Serializable]
    public class AddQuestNode : ActionNode
    {
        [XmlElement("newquestname")]
        public string newQuestName = string.Empty;

        [XmlAttribute("type")]
        public override string Type
        {
            get
            {
                return "addquest";
            }

            protected set
            {
                ;
            }
        }
    }
}
