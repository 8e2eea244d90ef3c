using System;
using System.Xml;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
    class ActionSetUserString : ActionBase
    {

        public string inputStringKey;
        public string defaultValue;
        public string localizationTextKey;
        public int characterLimit;

        private UIUserInputWindow _userInputWindow;

        public override void Start()
        {
            base.Start();
            _userInputWindow = UIMainController.Instance.GetWindow<UIUserInputWindow>("UserInput");
            string userInputDialogMessage = Language.Get(localizationTextKey, "Dialogues");
            _userInputWindow.OpenPopup(OnTextEnter,
                new UserInputPopupParameters()
                {
                    Text = userInputDialogMessage,
                    CharacterLimit = characterLimit
                });
        }

        public override void Finish()
        {
            base.Finish();
        }

        public override void ForceFinish()
        {
            SetDefaultValue();
            base.ForceFinish();
        }

        public override void Update()
        {
            if (_userInputWindow.IsWindowCompletelyClosed())
            {
                Finish();
            }
        }

        private void OnTextEnter(PopupCallbackParameters obj)
        {
            var text = obj.CustomData as string;
            GameController.Instance.SetUserInput(inputStringKey, string.IsNullOrEmpty(text) ? defaultValue : text);
        }

        private void SetDefaultValue()
        {
            GameController.Instance.SetUserInput(inputStringKey, defaultValue);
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
                            case "inputstringkey":
                                inputStringKey = value;
                                break;
                            case "defaultvalue":
                                defaultValue = value;
                                break;
                            case "localizationtextkey":
                                localizationTextKey = value;
                                break;
                            case "characterlimit":
                                characterLimit = Convert.ToInt32(value);
                                break;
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
                Debug.LogErrorFormat("{0} {1}", name, value);
            }
            return false;
        }
    }
}
