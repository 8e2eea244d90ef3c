using System;
using System.Xml;
using Assets.Scripts.Quests;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
    class ActionRemoveCharacter : ActionBase
    {

        public string characterName;

        public override void Start()
        {
            base.Start();
            RemoveCharacter();
            Finish();
        }

        public override void ForceFinish()
        {
            base.ForceFinish();
            InvokeHelper.Invoke(RemoveCharacter, new WaitForEndOfFrame());
            
        }

        private void RemoveCharacter()
        {
            if (ParentStage != null && ParentStage.ActionOwner != null && string.IsNullOrEmpty(characterName))
            {
                ParentStage.ActionOwner.TryRenameCharacterName(ref characterName);
            }
            GameController.Instance.RemoveCharacterFromScene(characterName);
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
                            case "charactername":
                                characterName = value;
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
