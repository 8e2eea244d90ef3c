/*
 * Defines the serializable node classes that cutscene stages are built from; each node describes
 * one action through XML and Inspector fields. A node's GetAction creates a new runtime action,
 * copies DoNotWaitForFinish and the node's own settings onto it, and returns it.
 * ActionStageNode.SetActions calls this for every node in a stage and queues the result. No node
 * here reads the parentStage argument. Each Type override returns a fixed string written as the
 * "type" attribute, and its empty setter means reading XML leaves it unchanged. NodeGroup
 * attributes tag nodes with a group name taken from NodeGroupAttribute.GroupConstants.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.Serialization;
using System.Xml;
using System.Xml.Serialization;
using Assets.Scripts.Quests;

namespace Assets.Scripts.Cutscene
{
  //--------------------------------------
  #region Pause While Characters Move
  //--------------------------------------
  [Serializable]
  public class PauseWhileCharactersMoveNode : ActionNode
  {
    [XmlAttribute("type")]
    public override string Type { get { return "pausewhilecharactersmove"; } protected set {} }


    /// <summary>
    /// XmlElement on a list makes XmlSerializer write each name as its own charactersNames element,
    /// with no wrapper element around them.
    /// </summary>
    [XmlElement("charactersNames")]
    public List<string> CharactersNames;

    /// <summary>
    /// Builds the pause action from the character name list and the wait flag.
    /// </summary>
    public override ActionBase GetAction(ActionStage parentStage)
    {
      ActionPauseWhileCharactersMove actionPauseWhileCharactersMove = new ActionPauseWhileCharactersMove();
      actionPauseWhileCharactersMove.DoNotWaitForFinish = DoNotWaitForFinish;
      actionPauseWhileCharactersMove.CharactersNames = CharactersNames;
      return actionPauseWhileCharactersMove;
    }
  }
  #endregion

  //-----------------
  #region Progress map
  //-----------------
  [Serializable]
  public class ProgressMapNode : ActionNode
  {
    /// <summary>
    /// This node has no Xml attributes and no Type override, so isEndDay serializes as an element
    /// named after the field.
    /// </summary>
    public bool isEndDay;

    /// <summary>
    /// Creates a progress-map action that carries only the wait flag and isEndDay.
    /// </summary>
    public override ActionBase GetAction(ActionStage parentStage)
    {
      ActionProgressMap actionProgressMap = new ActionProgressMap();

      actionProgressMap.DoNotWaitForFinish = DoNotWaitForFinish;
      actionProgressMap.isEndDay = isEndDay;

      return actionProgressMap;
    }
  }
  #endregion

  //-----------------
  #region Quest force complete
  //-----------------
  [Serializable]
  [NodeGroup(NodeGroupAttribute.GroupConstants.OTHER)]
  public class QuestForceCompleteNode : ActionNode
  {
    /// <summary>
    /// With no XmlElement attribute, XmlSerializer writes this list inside a wrapper element named
    /// quests, one child element per key.
    /// </summary>
    public List<string> quests;
    /// <summary>
    /// Builds the force-complete action from the quest list and the wait flag.
    /// </summary>
    public override ActionBase GetAction(ActionStage parentStage)
    {
      ActionQuestForceComplete actionQuestForceComplete = new ActionQuestForceComplete();
      actionQuestForceComplete.quests = quests;
      actionQuestForceComplete.DoNotWaitForFinish = DoNotWaitForFinish;

      return actionQuestForceComplete;
    }
  }
  #endregion

  //--------------
  #region Remove character
  //--------------
  [Serializable]
  [NodeGroup(NodeGroupAttribute.GroupConstants.CHARACTER)]
  public class RemoveCharacterNode : ActionNode
  {
    [XmlAttribute("type")]
    public override string Type { get { return "removecharacter"; } protected set {} }
    /// <summary>
    /// The field is lower-case in code but maps to the charactername element in XML.
    /// </summary>
    [XmlElement("charactername")]
    public string characterName;

    /// <summary>
    /// Builds the removal action for the single named character.
    /// </summary>
    public override ActionBase GetAction(ActionStage parentStage)
    {
      ActionRemoveCharacter actionRemoveCharacter = new ActionRemoveCharacter();
      actionRemoveCharacter.DoNotWaitForFinish = DoNotWaitForFinish;
      actionRemoveCharacter.characterName = characterName;
      return actionRemoveCharacter;
    }
  }
  #endregion

  //-------------
  #region Set direction
  //-------------
  [Serializable]
  [NodeGroup(NodeGroupAttribute.GroupConstants.CHARACTER)]
  public class SetDirectionNode : ActionNode
  {
    [XmlAttribute("type")]
    public override string Type { get { return "setdirection"; } protected set {} }
    [XmlElement("character")]
    public string characterName;
    [Tooltip("-1 - current\n0 - S\n1 - SW\n2 - W\n3 - NW\n4 - N\n5 - NE\n6 - E\n7 - SE")]
    [XmlElement("direction")]
    public int direction;
    [Tooltip("Immediate rotate to direction")]
    [XmlElement("immediate")]
    public bool immediate;


    /// <summary>
    /// Copies the character, direction code and immediate flag onto a fresh ActionSetDirection. The
    /// direction is passed through with no range check, so values outside the tooltip's -1..7 reach
    /// the action unchanged.
    /// </summary>
    public override ActionBase GetAction(ActionStage parentStage)
    {
      ActionSetDirection actionSetDirection = new ActionSetDirection();
      actionSetDirection.DoNotWaitForFinish = DoNotWaitForFinish;
      actionSetDirection.characterName = characterName;
      actionSetDirection.direction = direction;
      actionSetDirection.immediate = immediate;
      return actionSetDirection;
    }
  }
  #endregion

  //---------------
  #region Shop setup
  //---------------
  [Serializable]
  [NodeGroup(NodeGroupAttribute.GroupConstants.SHOP)]
  public class SetShopItemStatusNode : ActionNode
  {
    [XmlAttribute("type")]
    public override string Type { get { return "setshopitemstatus"; } protected set { } }

    /// <summary>
    /// ShopItemKey and Status are XML attributes rather than elements, so they sit on the node's
    /// own tag.
    /// </summary>
    [XmlAttribute("shopitemkey")]
    public string ShopItemKey;

    /// <summary>
    /// XmlSerializer writes this enum as the member's name, not its number.
    /// </summary>
    [XmlAttribute("status")]
    public Shop.Status Status;

    /// <summary>
    /// Builds the shop action that applies Status to the item named by ShopItemKey.
    /// </summary>
    public override ActionBase GetAction(ActionStage parentStage)
    {
      ActionShopItemStatusSet actionShopItemStatusSet = new ActionShopItemStatusSet();

      actionShopItemStatusSet.DoNotWaitForFinish = DoNotWaitForFinish;
      actionShopItemStatusSet.ShopItemKey = ShopItemKey;
      actionShopItemStatusSet.Status = Status;

      return actionShopItemStatusSet;
    }
  }
  #endregion

  //---------------
  #region User Input set up
  //---------------
  [Serializable]
  public class SetUserStringNode : ActionNode
  {
    [XmlAttribute("type")]
    public override string Type { get { return "setuserstring"; } protected set { } }

    [XmlElement("inputstringkey")]
    public string inputStringKey;

    [XmlElement("defaultvalue")]
    public string defaultValue;

    [XmlElement("localizationtextkey")]
    public string localizationTextKey;

    /// <summary>
    /// Serialized as an integer element and passed on as is; no limit is enforced here.
    /// </summary>
    [XmlElement("characterlimit")]
    public int characterLimit;

    /// <summary>
    /// Copies the input key, default value, localization key and character limit onto a new
    /// ActionSetUserString.
    /// </summary>
    public override ActionBase GetAction(ActionStage parentStage)
    {
      ActionSetUserString actionSetUserString = new ActionSetUserString();

      actionSetUserString.DoNotWaitForFinish = DoNotWaitForFinish;
      actionSetUserString.inputStringKey = inputStringKey;
      actionSetUserString.defaultValue = defaultValue;
      actionSetUserString.localizationTextKey = localizationTextKey;
      actionSetUserString.characterLimit = characterLimit;

      return actionSetUserString;
    }
  }
  #endregion

  //--------------
  #region Show bubble icon
  //--------------
  [Serializable]
  [NodeGroup(NodeGroupAttribute.GroupConstants.CHARACTER)]
  public class ShowBubbleIconsNode : ActionNode
  {
    [XmlAttribute("type")]
    public override string Type { get { return "showbubbleicons"; } protected set {} }
    [XmlElement("character")]
    public string CharacterName;
    /// <summary>
    /// The icons array itself is excluded from XML; only the joined Icons string below is mapped.
    /// </summary>
    [XmlIgnore]
    public Icon[] icons;
    [XmlElement("icons")]
    public string Icons
    {
      // Joins the enum member names with single spaces, so an array holding members First and
      // Second gives "First Second". icons must be non-null, because Array.ConvertAll throws
      // ArgumentNullException on a null array.
      get
      {
        return string.Join(" ", Array.ConvertAll<Icon, string>(icons, delegate(Icon e) { return e.ToString(); }));
      }
    }
    [XmlElement("duration")]
    public float Duration;

    /// <summary>
    /// The action receives the joined string, not the Icon array.
    /// </summary>
    public override ActionBase GetAction(ActionStage parentStage)
    {
      ActionShowBubbleIcons actionShowBubble = new ActionShowBubbleIcons();
      actionShowBubble.DoNotWaitForFinish = DoNotWaitForFinish;
      actionShowBubble.CharacterName = CharacterName;
      actionShowBubble.Icons = Icons;
      actionShowBubble.Duration = Duration;
      return actionShowBubble;
    }
  }
  #endregion

  //--------------
  #region Show bubble text
  //--------------
  [Serializable]
  [NodeGroup(NodeGroupAttribute.GroupConstants.CHARACTER)]
  public class ShowBubbleTextNode : ActionNode
  {
    [XmlAttribute("type")]
    public override string Type { get { return "showbubbletext"; } protected set {} }
    [XmlElement("character")]
    public string CharacterName;
    [XmlElement("text")]
    public string TextKey;
    [XmlElement("duration")]
    public float Duration;

    /// <summary>
    /// Copies the character, text key and display duration onto a new ActionShowBubbleText.
    /// </summary>
    public override ActionBase GetAction(ActionStage parentStage)
    {
      ActionShowBubbleText actionShowBubble = new ActionShowBubbleText();
      actionShowBubble.DoNotWaitForFinish = DoNotWaitForFinish;
      actionShowBubble.CharacterName = CharacterName;
      actionShowBubble.TextKey = TextKey;
      actionShowBubble.Duration = Duration;
      return actionShowBubble;
    }
  }
  #endregion

  //-----------
  #region Show CutScene
  //-----------
  [Serializable]
  [NodeGroup(NodeGroupAttribute.GroupConstants.CUT_SCENE)]
  public class ShowCutSceneNode : ActionNode
  {
    [XmlAttribute("type")]
    public override string Type { get { return "showcutscene"; } protected set { } }

    /// <summary>
    /// This node carries no settings beyond the wait flag.
    /// </summary>
    public override ActionBase GetAction(ActionStage parentStage)
    {
      ActionShowCutScene actShowCutScene = new ActionShowCutScene();
      actShowCutScene.DoNotWaitForFinish = DoNotWaitForFinish;
      return actShowCutScene;
    }
  }
  #endregion

  //------------
  #region Show Location Complete Popup
  //------------
  [Serializable]
  [NodeGroup(NodeGroupAttribute.GroupConstants.OTHER)]
  public class ShowLocationCompletePopupNode : ActionNode
  {
    [XmlAttribute("type")]
    public override string Type { get { return "showlocationcompletepopup"; } protected set { } }

    /// <summary>
    /// Like ShowCutSceneNode, this node passes only the wait flag.
    /// </summary>
    public override ActionBase GetAction(ActionStage parentStage)
    {
      ActionShowLocationCompletePopup actionShowLocationCompletePopup = new ActionShowLocationCompletePopup();
      actionShowLocationCompletePopup.DoNotWaitForFinish = DoNotWaitForFinish;
      return actionShowLocationCompletePopup;
    }
  }
  #endregion

  //-----------
  #region Show Mail
  //-----------
  [Serializable]
  [NodeGroup(NodeGroupAttribute.GroupConstants.MAIL)]
  public class ShowMailNode : ActionNode
  {
    [XmlAttribute("type")]
    public override string Type { get { return "showmail"; } protected set { } }
    /// <summary>
    /// Defaults to an empty string rather than null. With no XmlElement attribute, it serializes as
    /// an element named mailName.
    /// </summary>
    public string mailName = string.Empty;

    /// <summary>
    /// Builds the mail popup action for mailName.
    /// </summary>
    public override ActionBase GetAction(ActionStage parentStage)
    {
      ActionShowMailPopup actShowMail = new ActionShowMailPopup();
      actShowMail.DoNotWaitForFinish = DoNotWaitForFinish;
      actShowMail.mailName = mailName;
      return actShowMail;
    }
  }
  #endregion

  //--------------
  #region Show random bubble text
  //--------------
  [Serializable]
  [NodeGroup(NodeGroupAttribute.GroupConstants.CHARACTER)]
  public class ShowRandomBubbleTextNode : ActionNode
  {
    [XmlAttribute("type")]
    public override string Type { get { return "randomshowbubbletext"; } protected set {} }
    [XmlElement("character")]
    public string CharacterName;
    /// <summary>
    /// XmlElement on an array gives one text element per key, the same element name
    /// ShowBubbleTextNode uses for its single key.
    /// </summary>
    [XmlElement("text")]
    public string[] TextKeys;
    [XmlElement("duration")]
    public float Duration;

    /// <summary>
    /// Passes the whole key array and the duration to ActionShowRandomBubbleText.
    /// </summary>
    public override ActionBase GetAction(ActionStage parentStage)
    {
      ActionShowRandomBubbleText actionShowBubble = new ActionShowRandomBubbleText();
      actionShowBubble.DoNotWaitForFinish = DoNotWaitForFinish;
      actionShowBubble.CharacterName = CharacterName;
      actionShowBubble.TextKeys = TextKeys;
      actionShowBubble.Duration = Duration;
      return actionShowBubble;
    }
  }
  #endregion

  //-------
  #region Show Speedup window
  //-------
  public class ShowSpeedupWindowNode : ActionNode
  {

  }
  #endregion

  //-------
  #region Show text
  //-------
  [Serializable]
  [NodeGroup(NodeGroupAttribute.GroupConstants.CHARACTER)]
  public class ShowTextNode : ActionNode
  {
    [XmlAttribute("type")]
    public override string Type { get { return "showtext"; } protected set {} }
    [XmlElement("character")]
    public string CharacterName;
    [XmlElement("text")]
    public string Text;
    [XmlElement("dialogueid")]
    public string DialogueId;
    /// <summary>
    /// Serialized by enum member name, like the other enum fields here.
    /// </summary>
    [XmlElement("nameposition")]
    public DialogueNamePosition NamePosition;

    /// <summary>
    /// Copies the character, text, dialogue id and name position onto a new ActionShowText.
    /// </summary>
    public override ActionBase GetAction(ActionStage parentStage)
    {
      ActionShowText actionShowText = new ActionShowText();
      actionShowText.DoNotWaitForFinish = DoNotWaitForFinish;
      actionShowText.CharacterName = CharacterName;
      actionShowText.Text = Text;
      actionShowText.DialogueId = DialogueId;
      actionShowText.NamePosition = NamePosition;
      return actionShowText;
    }
  }
  #endregion

  #region Show rate us window

  [Serializable]
  [NodeGroup(NodeGroupAttribute.GroupConstants.UI)]
  public class ShowWindowNode : ActionNode
  {
    [XmlAttribute("type")]
    public override string Type { get { return "showrateus"; } protected set { } }
    /// <summary>
    /// These private fields are marked SerializeField, so they can be edited in the Unity
    /// Inspector. XmlSerializer handles only public members, so neither field is part of the XML.
    /// </summary>
    [SerializeField]
    private int whichTimesShowsLevel;
    [SerializeField]
    private string windowId;

    /// <summary>
    /// Copies the window id and the level setting onto a new ActionShowWindow.
    /// </summary>
    public override ActionBase GetAction(ActionStage parentStage)
    {
      var actionShowRate = new ActionShowWindow();
      actionShowRate.DoNotWaitForFinish = DoNotWaitForFinish;
      actionShowRate.whichTimesShowsLevel = whichTimesShowsLevel;
      actionShowRate.windowId = windowId;
      return actionShowRate;
    }
  }

  #endregion
  //-------------
  #region Stop
  //-------------
  [Serializable]
  [NodeGroup(NodeGroupAttribute.GroupConstants.MOVE)]
  public class StopNode : ActionNode
  {
    [XmlAttribute("type")]
    public override string Type { get { return "stop"; } protected set {} }
    [XmlElement("character")]
    public string CharacterName;
    [XmlElement("directiontolookafter")]
    public int DirectionToLookAfter;
    [XmlElement("immediate")]
    public bool Immediate;

    /// <summary>
    /// The capitalised Immediate field feeds the action's lower-case immediate member.
    /// DirectionToLookAfter is passed through without a range check.
    /// </summary>
    public override ActionBase GetAction(ActionStage parentStage)
    {
      ActionStop actionStop = new ActionStop();
      actionStop.DoNotWaitForFinish = DoNotWaitForFinish;
      actionStop.CharacterName = CharacterName;
      actionStop.DirectionToLookAfter = DirectionToLookAfter;
      actionStop.immediate = Immediate;
      return actionStop;
    }
  }
  #endregion


  //-------------
  #region TrackQuestCompleted
  //-------------
  public class TrackQuestCompletedNode : ActionNode
  {
  }
  #endregion

  #region UnlockAchievement

  [Serializable]
  public class UnlockAchievementNode : ActionNode
  {
    [XmlAttribute("type")]
    public override string Type { get { return "unlockachievement"; } protected set { } }
    /// <summary>
    /// The element name is spelled achivementid, and XML data must use that exact spelling to fill
    /// this field.
    /// </summary>
    [XmlElement("achivementid")]
    public SocialServices.AchievementIds achievementId;

    public override ActionBase GetAction(ActionStage parentStage)
    {
      var actionUnlockAchievement = new ActionUnlockAchievement();
      actionUnlockAchievement.DoNotWaitForFinish = DoNotWaitForFinish;
      actionUnlockAchievement.achievementId = achievementId;
      return actionUnlockAchievement;
    }
  }

  #endregion

  //-------------
  #region UnlockAnimalAreaJournalNode
  //-------------
  [Serializable]
  public class UnlockAnimalAreaJournalNode : ActionNode
  {
    [XmlAttribute("type")]
    public override string Type
    {
      get { return "unlockanimalareajournal"; }
      protected set { }
    }

    [XmlElement("areaid")] 
    public string areaId;

    /// <summary>
    /// rewardValue and currencyType have no Xml attributes, so they serialize as elements named
    /// after the fields.
    /// </summary>
    public int rewardValue;
    public SoftCurrencyType currencyType;

    /// <summary>
    /// Copies the area id, reward amount and currency type onto a new
    /// ActionUnlockAnimalAreaJournal.
    /// </summary>
    public override ActionBase GetAction(ActionStage parentStage)
    {
      var actionUnlockAreaJournal = new ActionUnlockAnimalAreaJournal();
      actionUnlockAreaJournal.DoNotWaitForFinish = DoNotWaitForFinish;
      actionUnlockAreaJournal.areaId = areaId;
      actionUnlockAreaJournal.rewardValue = rewardValue;
      actionUnlockAreaJournal.currencyType = currencyType;
      return actionUnlockAreaJournal;
    }
  }
  #endregion

  //-------------
  #region UnlockJournalFriend
  //-------------
  [Serializable]
  public class UnlockJournalFriendNode : ActionNode
  {
    [XmlAttribute("type")]
    public override string Type { get { return "unlockjournalfriend"; } protected set {} }
    [XmlElement("friendid")]
    public string friendId;

    /// <summary>
    /// Builds the journal action for friendId.
    /// </summary>
    public override ActionBase GetAction(ActionStage parentStage)
    {
      var actionUnlockJournalFriend = new ActionUnlockJournalFriend();
      actionUnlockJournalFriend.DoNotWaitForFinish = DoNotWaitForFinish;
      actionUnlockJournalFriend.friendId = friendId;
      return actionUnlockJournalFriend;
    }
  }
  #endregion

  //--------------
  #region UnlockStoryPhoto
  //--------------
  [Serializable]
  public class UnlockStoryPhotoNode : ActionNode
  {
    [XmlAttribute("type")]
    public override string Type { get { return "unlockstoryphoto"; } protected set {} }
    [XmlElement("photoid")]
    public string photoId;

    /// <summary>
    /// Builds the photo unlock action for photoId.
    /// </summary>
    public override ActionBase GetAction(ActionStage parentStage)
    {
      var actionUnlockStoryPhoto = new ActionUnlockStoryPhoto();

      actionUnlockStoryPhoto.DoNotWaitForFinish = DoNotWaitForFinish;
      actionUnlockStoryPhoto.photoId = photoId;

      return actionUnlockStoryPhoto;
    }
  }
  #endregion



  //--------------------------
  #region Unlock training item
  //--------------------------
  [Serializable]
  [NodeGroup(NodeGroupAttribute.GroupConstants.TRAINING)]
  public class UnlockTrainingItemNode : ActionNode
  {
    [XmlAttribute("type")]
    public override string Type { get { return "unlocktrainingitem"; } protected set { } }

    /// <summary>
    /// This key is an XML attribute on the node's tag, not a child element.
    /// </summary>
    [XmlAttribute("trainingitemkey")]
    public string trainingItemKey;

    /// <summary>
    /// The lower-case trainingItemKey field feeds the action's TrainingItemKey.
    /// </summary>
    public override ActionBase GetAction(ActionStage parentStage)
    {
      ActionUnlockTrainingItem actionUnlockTrainingItem = new ActionUnlockTrainingItem();
      actionUnlockTrainingItem.DoNotWaitForFinish = DoNotWaitForFinish;
      actionUnlockTrainingItem.TrainingItemKey = trainingItemKey;
      return actionUnlockTrainingItem;
    }
  }
  #endregion
}
