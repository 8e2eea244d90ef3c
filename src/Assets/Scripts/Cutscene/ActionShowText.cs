/*
 * Cutscene action that writes one line of character dialogue into the dialogue window and waits
 * for it to finish animating. Start makes sure the cutscene UI and dialogue panel are showing
 * before it hands over the text. Update then polls the window's dialogue animation and finishes
 * once it stops. ReadXml fills the speaker, text, dialogue id, name position and don't-wait flag
 * from the XML subtree. The window reference set in Start is what Update reads, so Start must run
 * before Update.
 */
namespace Assets.Scripts.Cutscene
{
	using System;
	using Assets.Scripts.Quests;
	using System.Xml;
	using UnityEngine;

	class ActionShowText : ActionBase
	{
		public string CharacterName;

		public string Text;

		public string DialogueId;

		public DialogueNamePosition NamePosition;

		private UICharacterDialogueWindow _dialogueWindow;

		public override void Start()
		{
			base.Start();

			_dialogueWindow = UIMainController.Instance.GetWindow<UICharacterDialogueWindow>("CharacterDialogue");

			// The cutscene mode on the game UI is opened only when the dialogue window is not
			// already visible. A line that follows another line in the same dialogue therefore
			// skips this step.
			if(!IsDialogueWindowOpened())
			{
				UIGameWindow gameWindow = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
				gameWindow.OpenCutScene(UIAnimationMode.Default);

			}

			// The panel is shown only if it is not already up, so consecutive lines reuse the open
			// panel.
			if(!IsDialoguePanelShown())
			{
				_dialogueWindow.ShowDialoguePanel();
			}

			_dialogueWindow.ShowDialogText(CharacterName, Text, NamePosition);
		}

		public override void Finish()
		{
			base.Finish();
		}

		public override void Update()
		{
			// The end of the action is driven by the window's animation. If no animation is
			// playing on the first Update, the action finishes on that frame.
			if(!_dialogueWindow.dialogueAnimation.IsAnimationPlaying())
			{
				Finish();
			}
		}

		private bool IsDialogueWindowOpened()
		{
			return _dialogueWindow.IsWindowVisible();
		}

		private bool IsDialoguePanelShown()
		{
			return _dialogueWindow.IsDialoguePanelShown;
		}

        public override bool ReadXml( XmlReader subtree, Quest parent, ActionStage stage )
        {
			base.ReadXml(subtree, parent, stage);

            string xmlName = string.Empty;
            string xmlValue = string.Empty;

            try {
                subtree.MoveToContent();
                while ( subtree.Read() )
                {
                    if ( subtree.NodeType != XmlNodeType.Element )
                        continue;

                    xmlName = subtree.Name;
                    subtree.Read();
                    xmlValue = subtree.Value;

                    switch ( xmlName ) {
                        case "character":
                            CharacterName = xmlValue;
                            break;
                        case "text":
                            Text = xmlValue;
                            break;
						case "dialogueid":
							DialogueId = xmlValue;
							break;
						case "nameposition":
							// Enum names are matched ignoring case. An unknown name throws and is
							// caught below.
							NamePosition = (DialogueNamePosition)Enum.Parse(typeof(DialogueNamePosition), xmlValue, true);
							break;
						case "donotwaitforfinish":
							DoNotWaitForFinish = Convert.ToBoolean(xmlValue);
							break;
                    }
                }

                return true;
            } catch (Exception e) {
                Debug.LogError(e.Message);
                // This logs the reader's current node rather than the last pair taken in the loop.
                Debug.LogErrorFormat("{0} {1}", subtree.Name, subtree.Value);
            }

            return false;
        }
    }
}
