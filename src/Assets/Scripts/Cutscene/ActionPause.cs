using System;
using System.Xml;
using Assets.Scripts.Quests;
using UnityEngine;

namespace Assets.Scripts.Cutscene 
{
    class ActionPause : ActionBase
    {

        public float Duration;
        public bool WaitForAnyKey;

        private float _endTime;

        public override void Start()
        {
            base.Start();

            if (WaitForAnyKey)
            {
                var dialogWindow = UIMainController.Instance.GetWindow<UICharacterDialogueWindow>("CharacterDialogue");
                dialogWindow.ShowAcceptButton(OnAcceptButtonClick);
            }
            else
            {
                _endTime = Time.time + Duration;
            }
        }

        public override void Finish()
        {
            base.Finish();
        }

        public override void Update()
        {
            if (WaitForAnyKey)
                return;

            if (_endTime < Time.time)
            {
                Finish();
            }
        }

        private void OnAcceptButtonClick()
        {   
            Finish();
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
                            case "pressanykey":
                                WaitForAnyKey = Convert.ToBoolean(value);
                                break;
                            case "duration":
                                Duration = Convert.ToSingle(value, System.Globalization.CultureInfo.InvariantCulture);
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
