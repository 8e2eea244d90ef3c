/*
 * Defines the cutscene nodes that act on one named building. BuildingBaseNode holds the shared
 * building name, and each subclass adds at most one string setting. Each subclass's GetAction
 * builds its own action type and copies the inherited DoNotWaitForFinish flag, BuildingName and
 * that setting, if present, into it. No GetAction here calls another, so each mapping stands alone
 * and a new shared field needs copying in every subclass.
 */
using System.Xml.Serialization;

namespace Assets.Scripts.Cutscene
{
    /// <summary>
    /// Overrides neither Type nor GetAction, so it only serves as the shared parent that carries
    /// BuildingName for the nodes below.
    /// </summary>
    [System.Serializable]
    [NodeGroup("Building")]
    public class BuildingBaseNode : ActionNode
    {
        /// <summary>
        /// Read from the building element and copied into the BuildingName of every action built by
        /// the subclasses.
        /// </summary>
        [XmlElement("building")]
        public string BuildingName;

        public BuildingBaseNode() : base()
        {
        }
    }

    /// <summary>
    /// Builds an ActionBuildingBuild; it is the only building node whose skin value comes from a
    /// progressskin element.
    /// </summary>
    [System.Serializable]
    [NodeGroup("Building")]
    public class BuildingBuildNode : BuildingBaseNode
    {
        /// <summary>
        /// Read from the progressskin element and passed unchanged to
        /// ActionBuildingBuild.ProgressSkin.
        /// </summary>
        [XmlElement("progressskin")]
        public string ProgressSkin;

        public BuildingBuildNode() : base()
        {
        }

        [XmlAttribute("type")]
        public override string Type
        {
            get
            {
                return "buildingbuild";
            }
            protected set
            {
            }
        }

        public override ActionBase GetAction(ActionStage parentStage)
        {
            ActionBuildingBuild action = new ActionBuildingBuild();

            action.DoNotWaitForFinish = DoNotWaitForFinish;
            action.ProgressSkin = ProgressSkin;
            action.BuildingName = BuildingName;

            return action;
        }
    }

    [System.Serializable]
    [NodeGroup("Building")]
    public class BuildingFinishNode : BuildingBaseNode
    {
        /// <summary>
        /// The XML element is step, not progressskin as in BuildingBuildNode, so the same field
        /// name reads a different element here; the value goes to
        /// ActionBuildingFinish.ProgressSkin.
        /// </summary>
        [XmlElement("step")]
        public string ProgressSkin;

        public BuildingFinishNode() : base()
        {
        }

        [XmlAttribute("type")]
        public override string Type
        {
            get
            {
                return "buildingfinish";
            }
            protected set
            {
            }
        }

        public override ActionBase GetAction(ActionStage parentStage)
        {
            ActionBuildingFinish action = new ActionBuildingFinish();

            action.DoNotWaitForFinish = DoNotWaitForFinish;
            action.ProgressSkin = ProgressSkin;
            action.BuildingName = BuildingName;

            return action;
        }
    }

    [System.Serializable]
    [NodeGroup("Building")]
    public class BuildingProgressNode : BuildingBaseNode
    {
        /// <summary>
        /// Uses the same step element as BuildingFinishNode; this value is passed to
        /// ActionBuildingProgress.ProgressSkin.
        /// </summary>
        [XmlElement("step")]
        public string ProgressSkin;

        public BuildingProgressNode() : base()
        {
        }

        [XmlAttribute("type")]
        public override string Type
        {
            get
            {
                return "buildingprogress";
            }
            protected set
            {
            }
        }

        public override ActionBase GetAction(ActionStage parentStage)
        {
            ActionBuildingProgress action = new ActionBuildingProgress();

            action.DoNotWaitForFinish = DoNotWaitForFinish;
            action.ProgressSkin = ProgressSkin;
            action.BuildingName = BuildingName;

            return action;
        }
    }

    /// <summary>
    /// The only building node that reads a currentskin element.
    /// </summary>
    [System.Serializable]
    [NodeGroup("Building")]
    public class BuildingShopSkinNode : BuildingBaseNode
    {
        /// <summary>
        /// Copied to ActionBuildingShopSkinSet.CurrentSkin alongside the building name.
        /// </summary>
        [XmlElement("currentskin")]
        public string CurrentSkin;

        public BuildingShopSkinNode() : base()
        {
        }

        [XmlAttribute("type")]
        public override string Type
        {
            get
            {
                return "buildingshopskin";
            }
            protected set
            {
            }
        }

        public override ActionBase GetAction(ActionStage parentStage)
        {
            ActionBuildingShopSkinSet action = new ActionBuildingShopSkinSet();

            action.DoNotWaitForFinish = DoNotWaitForFinish;
            action.BuildingName = BuildingName;
            action.CurrentSkin = CurrentSkin;

            return action;
        }
    }

    /// <summary>
    /// Carries no skin value; ActionBuildingProgressLastSkin receives only the building name and
    /// the wait flag from it.
    /// </summary>
    [System.Serializable]
    [NodeGroup("Building")]
    public class BuildingProgressLastSkinNode : BuildingBaseNode
    {
        public BuildingProgressLastSkinNode() : base()
        {
        }

        [XmlAttribute("type")]
        public override string Type
        {
            get
            {
                return "buildingprogress";
            }
            protected set
            {
            }
        }

        public override ActionBase GetAction(ActionStage parentStage)
        {
            ActionBuildingProgressLastSkin action = new ActionBuildingProgressLastSkin();

            action.DoNotWaitForFinish = DoNotWaitForFinish;
            action.BuildingName = BuildingName;

            return action;
        }
    }

    /// <summary>
    /// Like the node above, it passes only the building name and the wait flag, here to
    /// ActionBuildingCustomize.
    /// </summary>
    [System.Serializable]
    [NodeGroup("Building")]
    public class BuildingCustomizeNode : BuildingBaseNode
    {
        public BuildingCustomizeNode() : base()
        {
        }

        [XmlAttribute("type")]
        public override string Type
        {
            get
            {
                return "buildingcustomize";
            }
            protected set
            {
            }
        }

        public override ActionBase GetAction(ActionStage parentStage)
        {
            ActionBuildingCustomize action = new ActionBuildingCustomize();

            action.DoNotWaitForFinish = DoNotWaitForFinish;
            action.BuildingName = BuildingName;

            return action;
        }
    }

    /// <summary>
    /// Adds a skin name on top of the building name and builds an ActionBuildingCustomizeShop
    /// instead of an ActionBuildingCustomize.
    /// </summary>
    [System.Serializable]
    [NodeGroup("Building")]
    public class BuildingCustomizeShopNode : BuildingBaseNode
    {
        /// <summary>
        /// No XmlElement attribute, so XmlSerializer writes this under its field name, skinName.
        /// </summary>
        public string skinName;
        public BuildingCustomizeShopNode() : base()
        {
        }

        [XmlAttribute("type")]
        public override string Type
        {
            get
            {
                return "buildingcustomize";
            }
            protected set
            {
            }
        }

        public override ActionBase GetAction(ActionStage parentStage)
        {
            ActionBuildingCustomizeShop action = new ActionBuildingCustomizeShop();

            action.DoNotWaitForFinish = DoNotWaitForFinish;
            action.BuildingName = BuildingName;
            action.skinName = skinName;

            return action;
        }
    }

    /// <summary>
    /// Passes only the building name and the wait flag, to a new ActionOpenCustomizeBuildingWindow.
    /// </summary>
    [System.Serializable]
    [NodeGroup("Building")]
    public class BuildingOpenCustomizeWindowNode : BuildingBaseNode
    {
        public BuildingOpenCustomizeWindowNode() : base()
        {
        }

        [XmlAttribute("type")]
        public override string Type
        {
            get
            {
                return "buildingopencustomize";
            }
            protected set
            {
            }
        }

        public override ActionBase GetAction(ActionStage parentStage)
        {
            ActionOpenCustomizeBuildingWindow action = new ActionOpenCustomizeBuildingWindow();

            action.DoNotWaitForFinish = DoNotWaitForFinish;
            action.BuildingName = BuildingName;

            return action;
        }
    }
}
