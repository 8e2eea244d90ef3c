/*
 * Cutscene action that shows one phrase, picked at random from TextKeys, in a dialogue bubble over
 * a character for a fixed time. Start resolves the character name, fixes the end time, localizes
 * and adjusts the text, and opens the bubble. Update finishes the action once the time has passed.
 * Finish and ForceFinish both hide and release the bubble. ReadXml fills the character name,
 * duration and don't-wait flag.
 */
namespace Assets.Scripts.Cutscene
{
	using CharacterSystem;
	using System;
	using Assets.Scripts.Quests;
	using System.Xml;
	using UnityEngine;

	class ActionShowRandomBubbleText : ActionBase
	{
		public string CharacterName;

		public string[] TextKeys;

		public float Duration;

		private float _endTime;

		private UIBubble bubble;

		public override void Start()
		{
			base.Start();

			// Only when no character name was given and the stage has an owner does the owner get
			// a chance to supply one through TryRenameCharacterName.
			if ( ParentStage != null && ParentStage.ActionOwner != null && string.IsNullOrEmpty( CharacterName ) )
			{
				ParentStage.ActionOwner.TryRenameCharacterName( ref CharacterName );
			}

			// With Duration 3 and Time.time 10, the end time is 13. Update finishes on the first
			// frame where Time.time is strictly greater than 13.
			_endTime = Time.time + Duration;

			// The int overload of Random.Range excludes its upper bound, so the index runs from 0
			// to Length - 1. An empty or null TextKeys array throws here.
			string textKey = TextKeys[UnityEngine.Random.Range( 0, TextKeys.Length )];

			BaseCharacter character = GameController.Instance.GetCharacterByName( CharacterName );
			// The key is looked up in the "Phrases" category. The resulting text is then passed
			// through the user-input replacement before display.
			string text = Language.Get( textKey, "Phrases" );

			text = TextUtils.ReplaceDialogueTextByUserInput(text);
			
			UIGameWindow gameWindow = UIMainController.Instance.GetWindow<UIGameWindow>( "GameUI" );
			gameWindow.bubbles.ShowBubble<UIDialogueBubble>( character, text, out bubble );
		}

		public override void Finish()
		{
			base.Finish();

			// The Unity object conversion is false for null or destroyed bubbles. Clearing the
			// field keeps a later Finish or ForceFinish from hiding the bubble twice.
			if ( bubble )
			{
				bubble.Hide();
				bubble = null;
			}
		}

		public override void ForceFinish()
		{
			base.ForceFinish();

			if ( bubble )
			{
				bubble.Hide();
				bubble = null;
			}
		}

		public override void Update()
		{
			if ( _endTime < Time.time )
			{
				Finish();
			}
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
                        case "duration":
                            // Invariant culture makes "2.5" parse the same way whatever the device
                            // locale.
                            Duration = Convert.ToSingle( xmlValue, System.Globalization.CultureInfo.InvariantCulture );
                            break;
						case "donotwaitforfinish":
							DoNotWaitForFinish = Convert.ToBoolean( xmlValue );
							break;
                    }
                }

                return true;
            } catch (Exception e) {
                Debug.LogError(e.Message);
                Debug.LogErrorFormat("{0} {1}", xmlName, xmlValue);
            }

            return false;
        }
    }
}
