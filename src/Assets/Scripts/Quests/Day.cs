/*
 * A Day is a quest pack whose quests come from its animalarea children. Each area is parsed as its
 * own AnimalAreaPack, linked back to this day and stored by id, and its quests are then added
 * here, so the day's Quests and QuestGroups cover all its areas. Its text id is the numeric id
 * that Chapter assigns.
 */
using System.Collections.Generic;
using System.Xml;


namespace Assets.Scripts.Quests
{
    public class Day : BaseQuestPack
    {
        public int Id;
        public Chapter ParentChapter;

        public Dictionary<string, AnimalAreaPack> Areas = new Dictionary<string, AnimalAreaPack>();

        public Day()
        {

        }

        public override void ReadXml(XmlReader reader)
        {
            reader.MoveToContent();
            ReadQuests(reader);
        }

        public override string GetTextId()
        {
            return Id.ToString();
        }

        public override void ReadQuests(XmlReader reader)
        {
            while (reader.ReadToFollowing("animalarea"))
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    var xmlSubTree = reader.ReadSubtree();
                    var areaPack = AnimalAreaPack.Create<AnimalAreaPack>(xmlSubTree);
                    if (areaPack != null)
                    {
                        areaPack.ParentDay = this;
                        // Areas.Add throws if two areas in one day share an id. AddQuest likewise
                        // throws if a quest id appears twice within the day; the same quest
                        // objects stay in the area pack too.
                        Areas.Add(areaPack.Id, areaPack);
                        foreach (var a in areaPack.Quests)
                        {
                            AddQuest(a.Value);
                        }
                    }
                }
            }
        }
    }
}
