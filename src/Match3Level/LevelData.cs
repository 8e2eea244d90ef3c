/*
 * XML-mapped data model for match-3 levels. LevelsBalance holds grouped per-level balance entries,
 * while LevelData wraps a FieldData that stores the grid as rows of cells together with spawn,
 * goal and photo settings. XmlSerializer attributes fix the element and attribute names.
 * DefaultValue marks values that are left out when writing; on reading, a missing attribute leaves
 * the field's initializer in place. FieldData adds width, height and cell lookup over the loaded
 * rows, indexed column first and row second.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.Serialization;


namespace Match3Level
{
    /// <summary>
    /// The root element is &lt;root&gt;, and the groups sit inside a &lt;LevelGroupData&gt; wrapper
    /// with one &lt;LevelGroup&gt; element each.
    /// </summary>
    [Serializable]
    [XmlRoot("root")]
    public class LevelsBalance
    {
        [XmlArray("LevelGroupData")]
        [XmlArrayItem("LevelGroup")]
        public LevelBalanceGroup[] groups;
    }
    
    /// <summary>
    /// Each group stores its type and key as attributes and lists its entries inside
    /// &lt;LevelData&gt;, with one &lt;level&gt; element each.
    /// </summary>
    [Serializable]
    public class LevelBalanceGroup
    {
        [XmlAttribute("type")]
        public Match3Engine.Match3Type type;
        [XmlAttribute("key")]
        public string key;
        [XmlArray("LevelData")]
        [XmlArrayItem("level")]
        public LevelBalance[] levels;
    }
    
    /// <summary>
    /// One balance entry, read entirely from attributes of a &lt;level&gt; element except
    /// levelRewards, which is a nested &lt;levelRewards&gt; list of &lt;reward&gt; elements.
    /// </summary>
    [Serializable]
    public class LevelBalance
    {
        /// <summary>
        /// The field name differs from the XML name: levelId is stored in the file attribute, and
        /// oldlevelId in oldfile.
        /// </summary>
        [XmlAttribute("file")]
        public string levelId;
        [XmlAttribute("steps")]
        public int steps;
        [XmlAttribute("time")]
        public int time;
        [XmlAttribute("capacity")]
        public int capacity;
        [XmlAttribute("coins")]
        public int coins;
        /// <summary>
        /// withoutReward, share and levelVersion are left out of written XML while they hold false,
        /// false and 0.
        /// </summary>
        [XmlAttribute("withoutReward"), DefaultValue(false)]
        public bool withoutReward;
        [XmlAttribute("oldfile")]
        public string oldlevelId;
        [XmlArray("levelRewards")]
        [XmlArrayItem("reward")]
        public List<LevelReward> levelRewards;
        [XmlAttribute("boosterStep")]
        public int boosterStep;
        [XmlAttribute("share"), DefaultValue(false)]
        public bool share;
        [XmlAttribute("levels_version"), DefaultValue(0)]
        public int levelVersion;
    }
    
    /// <summary>
    /// A reward is a currency type plus an amount, and the amount is stored in the value attribute.
    /// </summary>
    [Serializable]
    public class LevelReward
    {
        [XmlAttribute("type")]
        public SoftCurrencyType type;
        [XmlAttribute("value")]
        public int count;
    }
    
    /// <summary>
    /// All per-cell state is kept as attributes of one element, so a cell whose fields all equal
    /// their defaults is written as an empty element.
    /// </summary>
    [Serializable]
    public class CellData
    {
        [XmlAttribute("cell"), DefaultValue(false)]
        public bool exists;
        [XmlAttribute("birth"), DefaultValue(false)]
        public bool birth;
        [XmlAttribute("collector"), DefaultValue(false)]
        public bool collector;
        [XmlAttribute("fruitBox"), DefaultValue(false)]
        public bool isFruitBox;
        [XmlAttribute("isChipsFountainWell"), DefaultValue(false)]
        public bool isChipsFountainWell;
        /// <summary>
        /// The rope attribute fills the locks field; several other fields also differ from their
        /// attribute names (addMove, streamLen, block, lizardCol), so match XML by attribute name.
        /// </summary>
        [XmlAttribute("rope"), DefaultValue(0)]
        public int locks;
        [XmlAttribute("blockFull"), DefaultValue(false)]
        public bool blockFull;
        /// <summary>
        /// FormerlySerializedAs on the three old* string fields only affects Unity's own
        /// serialization; XmlSerializer ignores it and reads them from the oldBlockFull, oldMud and
        /// oldRock attributes.
        /// </summary>
        [XmlAttribute("oldBlockFull"), DefaultValue("")]
        [FormerlySerializedAs("blockFull")]
        public string oldBlockFull;
        [XmlAttribute("box_level"), DefaultValue(0)]
        public int boxLevel;
        [XmlAttribute("ice"), DefaultValue(0)]
        public int ice;
        [XmlAttribute("addMove"), DefaultValue(0)]
        public int countFreeMoves;
        [XmlAttribute("borderL"), DefaultValue(false)]
        public bool borderLeft;
        [XmlAttribute("borderR"), DefaultValue(false)]
        public bool borderRight;
        [XmlAttribute("borderU"), DefaultValue(false)]
        public bool borderUpper;
        [XmlAttribute("borderD"), DefaultValue(false)]
        public bool borderDown;
        [XmlAttribute("streamNum"), DefaultValue(0)]
        public int streamNum;
        [XmlAttribute("streamLen"), DefaultValue(0)]
        public int streamLenght;
        [XmlAttribute("streamCel"), DefaultValue(false)]
        public bool streamCel;
        [XmlAttribute("rabbitHole"), DefaultValue(0)]
        public int rabbitHole;
        [XmlAttribute("mud"), DefaultValue(0)]
        public int mud;
        [XmlAttribute("coins"), DefaultValue(0)]
        public int coins;
        [XmlAttribute("oldMud"), DefaultValue("")]
        [FormerlySerializedAs("mud")]
        public string oldMud;
        [XmlAttribute("rock"), DefaultValue(false)]
        public bool rock;
        [FormerlySerializedAs("rock"), XmlAttribute("oldRock"), DefaultValue("")]
        public string oldRock;
        [XmlAttribute("leaf"), DefaultValue(0)]
        public int leaf;
        [XmlAttribute("water"),DefaultValue(false)]
        public bool water;
        [XmlAttribute("whole"), DefaultValue(false)]
        public bool whole;
        [XmlAttribute("bombPower"), DefaultValue(0)]
        public int bombPower;
        /// <summary>
        /// A missing fruit attribute leaves the initializer -1 in place, and -1 is omitted on save.
        /// Without the initializer, a missing attribute would read as 0, and 0 would then be
        /// written out explicitly. colorBlock, lawnmowerDirection and lawnmowerTargetColor follow
        /// the same pairing.
        /// </summary>
        [XmlAttribute("fruit"), DefaultValue(-1)]
        public int fruit = -1;
        [XmlAttribute("block"), DefaultValue(-1)]
        public int colorBlock = -1;
        [XmlAttribute("yogurt"), DefaultValue(0)]
        public int yogurt;
        [XmlAttribute("ladyBug"), DefaultValue(0)]
        public int ladyBug;
        [XmlAttribute("lizardCol"), DefaultValue(0)]
        public int lizardColor;
        [XmlAttribute("lizardBirth"), DefaultValue(false)]
        public bool lizardBirth; 
        [XmlAttribute("lizardExtBirth"), DefaultValue(false)]
        public bool lizardExtBirth;
        [XmlAttribute("cornCol"), DefaultValue(0)]
        public int cornColor;
        [XmlAttribute("lawnmowerBottleCount"), DefaultValue(0)]
        public int lawnmowerBottleCount;
        [XmlAttribute("lawnmowerSpeed"), DefaultValue(0f)]
        public float lawnmowerSpeed;
        [XmlAttribute("lawnmowerDirection"), DefaultValue(-1)]
        public int lawnmowerDirection = -1;
        [XmlAttribute("lawnmowerTargetColor"), DefaultValue(-1)]
        public int lawnmowerTargetColor = -1;
        [XmlAttribute("destroyExplosionRadius"), DefaultValue(0)]
        public int destroyExplosionRadius = 0;
        [XmlAttribute("width"), DefaultValue(0)]
        public int width = 0;
        [XmlAttribute("height"), DefaultValue(0)]
        public int height = 0;
        /// <summary>
        /// bottleCapacity follows the same -1 rule as fruit, and the string fields after it are
        /// omitted on save while they equal their declared default.
        /// </summary>
        [XmlAttribute("bottleCapacity"), DefaultValue(-1)]
        public int bottleCapacity = -1;
        [XmlAttribute("bottleTargetColors"), DefaultValue("")]
        public string bottleTargetColors = System.String.Empty;
        [XmlAttribute("coloredItemTargetColors"), DefaultValue("")]
        public string coloredItemTargetColors = System.String.Empty;
        [XmlAttribute("riddleBoxSpawnMoves"), DefaultValue(0)]
        public int riddleBoxSpawnMoves = 0;
        [XmlAttribute("riddleBoxSpawnCount"), DefaultValue(0)]
        public int riddleBoxSpawnCount = 0;
        [XmlAttribute("id"), DefaultValue(0)]
        public int id = 0;
        [XmlAttribute("idSign"), DefaultValue(0)]
        public int idSign = 0;
        /// <summary>
        /// With no XML attribute, this array becomes a &lt;riddleBoxItems&gt; element holding one
        /// &lt;RiddleBoxItems&gt; element per entry, each with itemId and weight attributes.
        /// </summary>
        public RiddleBoxItems[] riddleBoxItems;
    }

    
    /// <summary>
    /// One grid row; its cells appear directly as repeated &lt;Clmn&gt; children, with no wrapper
    /// element.
    /// </summary>
    [Serializable]
    public class LineData
    {
        /// <summary>
        /// Starts as an empty array, so Count is 0 on a row built in code instead of throwing.
        /// </summary>
        [XmlElement("Clmn")]
        public CellData[] cells = new CellData[0];
        /// <summary>
        /// No bounds check is done here; an index outside 0 to Count-1 throws
        /// IndexOutOfRangeException from the array.
        /// </summary>
        public CellData this[int index] {
            get {
                return cells[index];
            }
            set {
                cells[index] = value;
            }
        }
        public int Count {
            get {
                return cells.Length;
            }
        }
    }

    /// <summary>
    /// One entry of the Fruits list, with num read from the color attribute and probability from
    /// chance.
    /// </summary>
    [Serializable]
    public class Fruit
    {
        [XmlAttribute("color")]
        public int num;
        [XmlAttribute("chance")]
        public int probability;
        [XmlAttribute("idSign")]
        public int idSign;
    }

    /// <summary>
    /// Goal1, Goal2 and Goal3 share one shape: a color id from the fruit attribute and a count from
    /// sum, both omitted on save while 0.
    /// </summary>
    [Serializable]
    public class Goal1
    {
        [XmlAttribute("fruit"), DefaultValue(0)]
        public int colorId;
        [XmlAttribute("sum"), DefaultValue(0)]
        public int count;
    }
    
    [Serializable]
    public class Goal2
    {
        [XmlAttribute("fruit"), DefaultValue(0)]
        public int colorId;
        [XmlAttribute("sum"), DefaultValue(0)]
        public int count;
    }
    
    [Serializable]
    public class Goal3
    {
        [XmlAttribute("fruit"), DefaultValue(0)]
        public int colorId;
        [XmlAttribute("sum"), DefaultValue(0)]
        public int count;
    }

    /// <summary>
    /// Jam settings, where the max_on_field and goal attributes map to max and total.
    /// </summary>
    [Serializable]
    public class Jam
    {
        [XmlAttribute("chance"), DefaultValue(0)]
        public int chance;
        [XmlAttribute("max_on_field"), DefaultValue(0)]
        public int max;
        [XmlAttribute("goal"), DefaultValue(0)]
        public int total;
    }
    
    /// <summary>
    /// Nuts settings, where max is read from max_on_field.
    /// </summary>
    [Serializable]
    public class Nuts
    {
        [XmlAttribute("chance"), DefaultValue(0)]
        public int chance;
        [XmlAttribute("max_on_field"), DefaultValue(0)]
        public int max;
        [XmlAttribute("level"), DefaultValue(0)]
        public int level;
    }
    
    /// <summary>
    /// Lizard settings: birth_delay and rebirth_delay map to bornMovesCount and reBornMovesCount,
    /// and goal maps to lizardLevelTarget.
    /// </summary>
    [Serializable]
    public class LizardSettings
    {
        [XmlAttribute("birth_delay"), DefaultValue(0)]
        public int bornMovesCount;
        [XmlAttribute("rebirth_delay"), DefaultValue(0)]
        public int reBornMovesCount;
        [XmlAttribute("goal"), DefaultValue(0)]
        public int lizardLevelTarget;
        [XmlAttribute("max_on_field"), DefaultValue(0)]
        public int maxOnField;
    }
    
    [Serializable]
    public class CornSettings
    {
        [XmlAttribute("chance"), DefaultValue(0)]
        public int chance;
        [XmlAttribute("max_on_field"), DefaultValue(0)]
        public int max;
    }

    /// <summary>
    /// A grid coordinate used in a PhotoFragment's spots list.
    /// </summary>
    [Serializable]
    public class Spot
    {
        [XmlAttribute("x"), DefaultValue(0)]
        public int x;
        [XmlAttribute("y"), DefaultValue(0)]
        public int y;
    }
    
    [Serializable]
    public class PhotoFragment
    {
        [XmlAttribute("x"), DefaultValue(0)]
        public int x;
        [XmlAttribute("y"), DefaultValue(0)]
        public int y;
        [XmlAttribute("type"), DefaultValue(0)]
        public int type;
        /// <summary>
        /// Spots are written as repeated &lt;areal&gt; child elements directly inside the photo
        /// element, with no wrapper.
        /// </summary>
        [XmlElement("areal"), DefaultValue(0)]
        public Spot[] spots;
    }
    
    /// <summary>
    /// count is excluded from XML, so a &lt;GoalYogurt&gt; element only decides whether yogurt is
    /// null or an object whose count is 0.
    /// </summary>
    [Serializable]
    public class GoalYogurt
    {
        [XmlIgnore]
        public int count;
    }
    
    /// <summary>
    /// Weighted item entry in a cell's riddleBoxItems array.
    /// </summary>
    [Serializable]
    public class RiddleBoxItems
    {
        [XmlAttribute("itemId"), DefaultValue(0)]
        public int itemId;
        [XmlAttribute("weight"), DefaultValue(0f)]
        public float weight;
    }

    /// <summary>
    /// CreateAssetMenu lists the type in Unity's Create menu under Match3/LevelData, and order
    /// -1000 sorts it ahead of entries with a higher order.
    /// </summary>
    [Serializable]
    [CreateAssetMenu(menuName="Match3/LevelData", order = -1000)]
    [XmlRoot("root")]
    public class LevelData : ScriptableObject
    {
        /// <summary>
        /// String constants whose values equal their own identifiers; nothing in this class reads
        /// them.
        /// </summary>
        public const string BOX_EMPTY = "BOX_EMPTY";

        public const string GROUND_EMPTY = "GROUND_EMPTY";
        public const string GROUND_WITH_BOMB = "GROUND_WITH_BOMB";
        public const string GROUND_WITH_DIAMONDS = "GROUND_WITH_DIAMONDS";
        public const string GROUND_WITH_DOUBLE_DIAMONDS = "GROUND_WITH_DOUBLE_DIAMONDS";
        public const string GROUND_WITH_STONES = "GROUND_WITH_STONES";
        public const string GROUND_WITH_DOUBLE_STONES = "GROUND_WITH_DOUBLE_STONES";
        public const string GROUND_WITH_STONES_AND_DIAMONDS = "GROUND_WITH_STONES_AND_DIAMONDS";
        public const string GROUND_WITH_DOUBLE_STONES_AND_DIAMONDS = "GROUND_WITH_DOUBLE_STONES_AND_DIAMONDS";
        public const string GROUND_WITH_STONES_AND_DOUBLE_DIAMONDS = "GROUND_WITH_STONES_AND_DOUBLE_DIAMONDS";
        public const string GROUND_WITH_DOUBLE_STONES_AND_DOUBLE_DIAMONDS =
            "GROUND_WITH_DOUBLE_STONES_AND_DOUBLE_DIAMONDS";

        public const string STONE_EMPTY = "STONE_EMPTY";

        /// <summary>
        /// The level body is the single &lt;Level&gt; child of &lt;root&gt;.
        /// </summary>
        [XmlElement("Level")]
        public FieldData levelData;
    }

    /// <summary>
    /// Fields without XML attributes, such as LevelId or LevelNumber, serialize as child elements
    /// named after the field.
    /// </summary>
    [Serializable]
    public class FieldData
    {
        public string LevelId;
        public string QuestId;
        public string ABGroupId;
        public int LevelNumber;
        public bool fixedTasks;
        /// <summary>
        /// Rows are repeated &lt;Row&gt; children, and their array index is the y used by the
        /// indexer and GetCell.
        /// </summary>
        [XmlElement("Row")]
        public LineData[] lines;
        [XmlArray("Fruits")]
        [XmlArrayItem("fruit")]
        public Fruit[] fruits;
        [XmlElement("Jam")]
        public Jam jam;
        [XmlElement("Nuts")]
        public Nuts nuts;
        [XmlElement("Goal1")]
        public Goal1 goal1;
        [XmlElement("Goal2")]
        public Goal2 goal2;
        [XmlElement("Goal3")]
        public Goal3 goal3;
        [XmlElement("LizardSettings")]
        public LizardSettings lizardSettings;
        [XmlElement("GoalYogurt")]
        public GoalYogurt yogurt;
        [XmlElement("CornSettings")]
        public CornSettings cornSettings;
        [XmlArray("PhotoFragments")]
        [XmlArrayItem("photo")]
        public PhotoFragment[] photoFragments;

        /// <summary>
        /// Width is taken from the first row only, so every row is expected to hold the same number
        /// of cells; it throws when lines is null or empty.
        /// </summary>
        public int width
        {
            get
            {
                return lines[0].Count;
            }
        }
        
        /// <summary>
        /// Height counts rows, so a level with three &lt;Row&gt; elements has height 3.
        /// </summary>
        public int height
        {
            get
            {
                return lines.Length;
            }
        }
        
        /// <summary>
        /// Counts the entries read from &lt;Fruits&gt;, and throws NullReferenceException while
        /// fruits is null.
        /// </summary>
        public int chipCount
        {
            get
            {
                return fruits.Length;
            }
        }

        /// <summary>
        /// Indexed by column first, then row: this[2, 0] returns the third cell of the first row,
        /// lines[0].cells[2].
        /// </summary>
        public CellData this[int x, int y]
        {
            get
            {
                return lines[y].cells[x];
            }
        }

        /// <summary>
        /// Same lookup as the indexer, and an out-of-range x or y throws in the same way.
        /// </summary>
        public CellData GetCell(int x, int y)
        {
            return lines[y].cells[x];
        }
        
    }
}
