using System;
using CharacterSystem;
using System.Xml;
using Assets.Scripts.Quests;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
    class ActionSetDirection : ActionBase
    {
        public string characterName;
        public int direction;
        public bool immediate;

        public override void Start()
        {
            base.Start();
            RotateCharacter();
            Finish();
        }

        public override void ForceFinish()
        {
            base.ForceFinish();
            RotateCharacter();
        }

        private void RotateCharacter()
        {
            var character = GameController.Instance.GetCharacterByName(characterName);
            if (!character)
            {
                Debug.LogWarning("Not find character for set directions:" + characterName);
                return;
            }

            if (immediate)
                character.MovementController.SetDirectionImmediate(direction);
            else
                character.MovementController.SetDirection(direction);
        }

        public override bool ReadXml(XmlReader subtree, Quest parent, ActionStage stage)
        {
            base.ReadXml(subtree, parent, stage);
            var name = string.Empty;
            var value = string.Empty;
            try
            {
                subtree.MoveToContent();
                while (subtree.Read())
                {
                    if (subtree.NodeType == XmlNodeType.Element)
                    {
                        name = subtree.Name;
                        subtree.Read();
                        value = subtree.Value;
                        switch (name)
                        {
                            case "character":
                                characterName = value;
                                break;
                            case "direction":
                                direction = Convert.ToInt32(value);
                                break;
                        }
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                Debug.LogError(e.Message);
#if UNITY_EDITOR
                UnityEditor.Selection.activeObject = ResourceManager.GetQuestXMLById(parent.Id);
#endif
                Debug.LogErrorFormat("{0} {1}", name, value);
            }
            return false;
        }
    }
}
