/*
 * Attribute that tags a cutscene node class with a group name string. The constants below supply
 * these names so that every class in a group uses identical text. GroupConstants lists node groups
 * such as Character, Move and Building, used by the action and condition nodes.
 * BusinessGroupConstants holds two further names, Timed and Daily.
 */
using System;


namespace Assets.Scripts.Cutscene
{
  public class NodeGroupAttribute : Attribute
  {
    public string groupName;

    public NodeGroupAttribute(string name)
    {
      groupName = name;
    }

    public class GroupConstants
    {
      public const string CHARACTER      = "Character"    ;
      public const string CUT_SCENE      = "CutScene"     ;
      public const string MOVE           = "Move"         ;
      public const string BUILDING       = "Building"     ;
      public const string FUE            = "Fue"          ;
      public const string CAMERA         = "Camera"       ;
      public const string OTHER          = "Other"        ;
      public const string MATCH3         = "Match3"       ;
      public const string QUESTS         = "Quest"        ;
      public const string MAIL           = "Mail"         ;
      public const string SHOP           = "Shop"         ;
      public const string TRAINING       = "Training"     ;
      public const string UI             = "UI"           ;
      public const string ANALYTICS      = "Analytics"    ;
    }

    public class BusinessGroupConstants
    {
      public const string TIMED = "Timed";
      public const string DAILY = "Daily";
    }
  }
}
