using System;
using System.Xml;
using Assets.Scripts.Quests;
using UnityEngine;

namespace Assets.Scripts.Cutscene 
{
    class ActionShowCutScene : ActionBase
    {
        private const string FirstQuestId = "L0_Prolog";

        private UICharacterDialogueWindow _dialogueWindow;

        public override void Start()
        {
            base.Start();
            _dialogueWindow = UIMainController.Instance.GetWindow<UICharacterDialogueWindow>("CharacterDialogue");
            if (!IsDialogueWindowOpened())
            {
                if (ParentQuest.Id == FirstQuestId)
                {
                    UIMainController.Instance.GetWindow<UIGameWindow>("GameUI").OpenCutScene(UIAnimationMode.Immediate);
                }
                else
                {
                    UIMainController.Instance.GetWindow<UIGameWindow>("GameUI").OpenCutScene();
                }
            }
        }

        public override void Finish()
        {
            base.Finish();
        }

        public override void Update()
        {
            if (_dialogueWindow.CurrentState == UIBaseWindow.WindowState.Closed)
            {
                Finish();
            }
        }

        private bool IsDialogueWindowOpened()
        {
            return _dialogueWindow.IsWindowVisible();
        }

        private void OnDialogueWindowCallback(PopupCallbackParameters obj)
        {
        }

        public override bool ReadXml(XmlReader subtree, Quests.Quest parent, ActionStage stage)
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
                            case "donotwaitforfinish":
                                DoNotWaitForFinish = Convert.ToBoolean(value);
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
                Debug.LogErrorFormat("{0} {1}", subtree.Name, subtree.Value);
            }
            return false;

        }
    }
}
