/*
 * Hides the dialogue bubble and dialogue panel of the character dialogue window, then waits until
 * the window's dialogue animation stops. Start hides both and caches the window, and Update
 * finishes when dialogueAnimation is idle. ForceFinish fetches the window again instead of relying
 * on the cached one, and hides only when the window is completely open.
 */
namespace Assets.Scripts.Cutscene
{
    using System;
    using Assets.Scripts.Quests;
    using System.Xml;
    using UnityEngine;

    class ActionHideText : ActionBase
    {
        private UICharacterDialogueWindow _dialogueWindow;

        public ActionHideText()
        {
        }

        public override void Start()
        {
            base.Start();
            _dialogueWindow = UIMainController.Instance.GetWindow<UICharacterDialogueWindow>("CharacterDialogue");
            _dialogueWindow.DialogueBubble.Hide();
            _dialogueWindow.HideDialoguePanel(false);
        }

        public override void Finish()
        {
            base.Finish();
        }

        public override void ForceFinish()
        {         
            base.ForceFinish();
            _dialogueWindow = UIMainController.Instance.GetWindow<UICharacterDialogueWindow>("CharacterDialogue");

            // Hiding is skipped unless the window is completely open, so forcing this step while
            // the window is opening or closed leaves the window alone.
            if (_dialogueWindow.IsWindowCompletelyOpen())
            {
                _dialogueWindow.DialogueBubble.Hide();
                _dialogueWindow.HideDialoguePanel(false);
            }                
        }

        public override void Update()
        {
            // Needs _dialogueWindow from Start or ForceFinish. The action lasts for as long as the
            // window's dialogue animation keeps playing.
            if (!_dialogueWindow.dialogueAnimation.IsAnimationPlaying())
                Finish();
        }

        /// <summary>
        /// Reports whether the cached window is visible, so the cache must be set first.
        /// </summary>
        bool IsDialogueWindowOpened() {
            return _dialogueWindow.IsWindowVisible();
        }

        public override bool ReadXml(XmlReader subtree, Quest parent, ActionStage stage)
        {
            base.ReadXml(subtree, parent, stage);

            //initialize to prevent error CS0165: Use of unassigned local variable 'lastValue'.
            string lastKey = string.Empty;
            string lastValue = string.Empty;

            try
            {
                subtree.MoveToContent();
                while (subtree.Read())
                {
                    if (subtree.NodeType != XmlNodeType.Element)
                    {
                        continue;
                    }

                    lastKey = subtree.Name;
                    subtree.Read();
                    lastValue = subtree.Value;

                    switch (lastKey)
                    {   
                        case "donotwaitforfinish":
                            DoNotWaitForFinish = Convert.ToBoolean(lastValue);
                            break;
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                Debug.LogError(e.Message);
                // Logs the reader's current node name and value rather than the last key and value
                // pair.
                Debug.LogErrorFormat("{0} {1}", new object[] { subtree.Name, subtree.Value });
            }
            
            return false;
        }
        
    }
}
