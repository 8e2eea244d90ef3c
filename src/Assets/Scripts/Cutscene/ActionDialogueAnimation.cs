/*
 * Plays a named animation on an object in the character dialogue window and holds the cutscene
 * until it ends. ReadXml fills the object name, action type and action value from XML. Start hands
 * these to the window. Update then polls the window on each tick and calls Finish once that
 * object's animation is no longer playing.
 */
namespace Assets.Scripts.Cutscene
{
    using System;
    using System.Xml;
    using Assets.Scripts.Quests;
    using UnityEngine;

    class ActionDialogueAnimation : ActionBase
    {
        public string dialogueObjectName;
        public DialogueObjectActionType type;
        public string actionValue;

        private UICharacterDialogueWindow _dialogueWindow;

        public ActionDialogueAnimation() { }

        public override void Start()
        {
            base.Start();
            _dialogueWindow = UIMainController.Instance.GetWindow<UICharacterDialogueWindow>("CharacterDialogue");
            _dialogueWindow.PlayDialogueAnimation(dialogueObjectName, type, actionValue);
        }

        public override void Finish()
        {
            base.Finish();
        }

        public override void Update()
        {
            // Needs the window cached by Start. The action ends on the first tick where
            // IsAnimationPlaying reports false for dialogueObjectName.
            if (!_dialogueWindow.IsAnimationPlaying(dialogueObjectName))
            {
                Finish();
            }
        }

        public override bool ReadXml(XmlReader subtree, Quest parent, ActionStage stage) {
            base.ReadXml(subtree, parent, stage);

            string lastKey = string.Empty;
            string lastValue = string.Empty;

            // The loop reads every element under the action node as a key followed by its text.
            // The extra Read steps from the element start onto its text node, so
            // <dialogueobjectname>Fox</dialogueobjectname> gives the key "dialogueobjectname" and
            // the value "Fox". Keys not listed are ignored.
            try {
                subtree.MoveToContent();
                while (subtree.Read()) {
                    if (subtree.NodeType != XmlNodeType.Element) {
                        continue;
                    }

                    lastKey = subtree.Name;
                    subtree.Read();
                    lastValue = subtree.Value;

                    switch (lastKey) {
                        case "dialogueobjectname":
                            dialogueObjectName = lastValue;
                            break;
                        case "type":
                            // Enum.Parse ignores letter case here, and a name that is not in
                            // DialogueObjectActionType throws into the catch.
                            type = (DialogueObjectActionType)Enum.Parse(typeof(DialogueObjectActionType), lastValue, true);
                            break;
                        case "donotwaitforfinish":
                            DoNotWaitForFinish = Convert.ToBoolean(lastValue);
                            break;
                        case "actionvalue":
                            actionValue = lastValue;
                            break;
                    }
                }
                return true;
            }
            catch (Exception e) {
                Debug.LogError(e.Message);
                Debug.LogErrorFormat("{0} {1}", new object[] { lastKey, lastValue });
            }

            return false;
        }
        
    }
}
