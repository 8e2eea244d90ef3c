/*
 * Reads an area pack from XML: the root's id attribute becomes Id, and each quest element inside a
 * quests child is parsed by Quest.ReadXml and added unless the result is null.
 */
using System.Xml;

namespace Assets.Scripts.Quests
{
    public class AnimalAreaPack : BaseQuestPack
	{
		public Day ParentDay;

		public AnimalAreaPack()
		{
		}

		public override void ReadQuests(XmlReader reader)
		{
			// ReadToFollowing searches the whole subtree, so quest elements are found at any
			// nesting depth.
			while (reader.ReadToFollowing("quest"))
			{
				if (reader.NodeType == XmlNodeType.Element)
				{
					Quest q = Quest.ReadXml(reader.ReadSubtree(), this);
					if (q != null){
						this.AddQuest(q);
					}
				}
			}
		}

		public override void ReadXml(XmlReader reader)
		{
			reader.MoveToContent();
			this.Id = reader.GetAttribute("id");
			while (reader.Read()){
				if (reader.NodeType == XmlNodeType.Element){
					string name = reader.Name;
					if (name != null && name == "quests"){
						XmlReader reader2 = reader.ReadSubtree();
						this.ReadQuests(reader2);
					}
				}
			}
		}
	}
}
