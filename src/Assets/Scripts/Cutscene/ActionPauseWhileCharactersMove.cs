using System;
using System.Collections.Generic;
using System.Xml;
using Assets.Scripts.Quests;
using CharacterSystem;
using Object = UnityEngine.Object;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
    class ActionPauseWhileCharactersMove : ActionBase
    {
        public List<string> CharactersNames = new List<string>();

        private float _endTime;

        private List<BaseCharacter> _characters = new List<BaseCharacter>();

        public override void Start()
        {
            base.Start();

            Dictionary<string, BaseCharacter> chars = GameController.Instance.GetAllCharacters();

            foreach (var charName in CharactersNames)
            {
                if (chars.ContainsKey(charName))
                {
                    _characters.Add(chars[charName]);
                }
                else if (ParentQuest != null)
                {
                    Debug.LogError("ActionPauseWhileCharactersMove:" + charName + " " + ParentQuest.Id);
                }
            }
        }

        public override void Finish()
        {
            base.Finish();
        }

        public override void Update()
        {
            for (int i = 0; i < _characters.Count; i++)
            {
                var character = _characters[i];
                if (character.MovementController == null ||
                    character.MovementController.IsMoving)
                {
                    return;
                }
            }

            Finish();
        }

        public override bool ReadXml(XmlReader subtree, Quest parent, ActionStage stage)
        {
            base.ReadXml(subtree, parent, stage);
            var name    = string.Empty;
            var value   = string.Empty;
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
                            case "charactersNames":
                                CharactersNames.Add(value);
                                break;
                            default:
                                Debug.LogErrorFormat("Unknown parameter: {0}:{1}", name, value);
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
