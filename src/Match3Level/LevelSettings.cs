/*
 * Defines the XML layout of the level scheme for XmlSerializer. Under the "root" element, level
 * groups with type and key attributes list AB groups. Each AB group lists levels with a key, and
 * each level lists variants by filename.
 */
using System.Xml.Serialization;
using Match3Engine;
  
namespace Match3Level
{	

	[System.Xml.Serialization.XmlRootAttribute("root")]
	public class LevelsScheme
	{
		[XmlArray("LevelGroups")]
		[XmlArrayItem("LevelGroup")]
		public LevelSchemeGroup[] groups;
	}

    public class LevelSchemeGroup
    {
		[XmlAttribute("type")]
        public Match3Type type;

		[XmlAttribute("key")]
        public string key;

		[XmlArray("ABGroups")]
		[XmlArrayItem("ABGroup")]
		public ABGroup[] abGroups;
	}

	public class ABGroup
	{
		/// <summary>
		/// The "name" attribute in XML fills groupId.
		/// </summary>
		[XmlAttribute("name")]
		public string groupId;

		[XmlArray("Levels")]
		[XmlArrayItem("Level")]
		public ABLevel[] levels;
	}

	public class ABLevel
	{
		[XmlAttribute("key")]
		public string key;

		[XmlArray("Variants")]
		[XmlArrayItem("Variant")]
		public ABLevelVariant[] variants;
	}

	public class ABLevelVariant
	{
		/// <summary>
		/// Each variant is a file name only; what is loaded from it is left to the reader of the
		/// scheme.
		/// </summary>
		[XmlAttribute("filename")]
		public string filename;
	}
}
