/*
 * Base type for every serializable cutscene action node. The XmlInclude list tells XmlSerializer
 * which concrete node types may appear where an ActionNode is expected. A derived type not listed
 * here makes XmlSerializer throw when it meets one through the base type, so each new node class
 * needs an entry. Each subtype overrides Type with a fixed tag written to the "type" attribute. It
 * also overrides GetAction to build the runtime ActionBase that ActionIdleNode.SetActions queues
 * on a stage. The base class itself produces no action.
 */
namespace Assets.Scripts.Cutscene
{
    using System;
    using System.ComponentModel;
    using System.Xml.Serialization;

	[Serializable]
	[XmlInclude(typeof(ActionNode))]
	[XmlInclude(typeof(AnimationNode))]
	[XmlInclude(typeof(AnimWithDirectionNode))]
	[XmlInclude(typeof(AddCharacterNode))]
	[XmlInclude(typeof(IdleEnableNode))]
	[XmlInclude(typeof(IdleAnimationsNode))]
	[XmlInclude(typeof(RemoveCharacterNode))]
	[XmlInclude(typeof(AddQuestNode))]
	[XmlInclude(typeof(AddQuestNotificationNode))]
	[XmlInclude(typeof(ShowCutSceneNode))]
	[XmlInclude(typeof(HideCutSceneNode))]
	[XmlInclude(typeof(GoToNode))]
	[XmlInclude(typeof(GoToPointNode))]
	[XmlInclude(typeof(GoToRandomPointNode))]
	[XmlInclude(typeof(GoToNamedPointNode))]
	[XmlInclude(typeof(GoToRandomNamedPointNode))]
	[XmlInclude(typeof(GoToAndDeleteNode))]
	[XmlInclude(typeof(CameraNode))]
	[XmlInclude(typeof(ShowBubbleTextNode))]
	[XmlInclude(typeof(ShowBubbleIconsNode))]
	[XmlInclude(typeof(ShowTextNode))]
	[XmlInclude(typeof(HideTextNode))]
	[XmlInclude(typeof(BuildingBuildNode))]
	[XmlInclude(typeof(BuildingProgressNode))]
	[XmlInclude(typeof(BuildingCustomizeNode))]
	[XmlInclude(typeof(BuildingFinishNode))]
	[XmlInclude(typeof(PauseNode))]
	[XmlInclude(typeof(DialogueAnimationNode))]
	[XmlInclude(typeof(ChangeDialogueSpriteNode))]
	[XmlInclude(typeof(BlackoutScreenNode))]
	[XmlInclude(typeof(HideBlackoutScreenNode))]
	[XmlInclude(typeof(IdleAnimationsNode))]
	[XmlInclude(typeof(AddMailNode))]
	[XmlInclude(typeof(CameraZoomNode))]
    [XmlInclude(typeof(DailyRewardNode))]
    [XmlInclude(typeof(ChapterRewardNode))]
	[XmlInclude(typeof(AddQuestNotificationNode))]
	[XmlInclude(typeof(UnlockJournalFriendNode))]
	[XmlInclude(typeof(SetUserStringNode))]
	[XmlInclude( typeof( SetDirectionNode ) )]
	[XmlInclude( typeof( BoolAnimationNode ) )]
	[XmlInclude( typeof( OpenJournalNode ) )]
	[XmlInclude( typeof( UnlockAchievementNode ) )]
	[XmlInclude( typeof( UnlockAnimalAreaJournalNode ) )]
    [XmlInclude( typeof(ShowFueNode)) ]
    [XmlInclude( typeof(HideFueNode)) ]
    [XmlInclude( typeof(ConditionNode)) ]
    [XmlInclude( typeof(BuildingCompliteNode)) ]
    [XmlInclude( typeof(AnimatorBoolNode)) ]
    [XmlInclude( typeof(BuildingCurrentSkinNode)) ]

    public class ActionNode : Node
    {
        // With DefaultValue(false) the element is left out when the flag is false. Several
        // subtypes copy this flag onto the action they build.
        [XmlElement("donotwaitforfinish"), DefaultValue(false)]
		public bool DoNotWaitForFinish = false;

        [XmlAttribute("type")]
        public virtual string Type
        {
            get
            {
                return "BaseType";
            }
            // The setter discards its value, so the tag always comes from the getter of the
            // runtime type.
            protected set
            {
                ;
            }
        }

        // Returns null, and ActionIdleNode.SetActions skips null results. A node type must
        // override this to contribute an action to a stage.
        public virtual ActionBase GetAction(ActionStage parentStage)
        {
            return null;
        }

    }
}
