using System;
using CharacterSystem;
using System.Xml;
using Assets.Scripts.Quests;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
	class ActionShowBubbleText : ActionBase
	{
		public string CharacterName;
		public string TextKey;

		public float Duration;

		

		private float _endTime;

		UIBubble bubble;

		public override void Start()
		{
			base.Start();

			_endTime = Time.time + Duration;
			if (ParentStage != null && ParentStage.ActionOwner != null && string.IsNullOrEmpty(CharacterName))
			{
				ParentStage.ActionOwner.TryRenameCharacterName(ref CharacterName);
			}
			var character = GameController.Instance.GetCharacterByName(CharacterName);
			var lang = Language.Get(TextKey, "Phrases");
			lang = TextUtils.ReplaceDialogueTextByUserInput(lang);

			var ui = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI").bubbles;

			ui.ShowBubble<UIDialogueBubble>(character, lang, out bubble);
		}

		public override void Finish()
		{
			base.Finish();

			if (bubble)
			{
				bubble.Hide();
				bubble = null;
			}
		}

		public override void ForceFinish()
		{
			base.ForceFinish();

			if (bubble)
			{
				bubble.Hide();
				bubble = null;
			}
		}

		public override void Update()
		{
			if (_endTime < Time.time)
			{
				Finish();
			}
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
								CharacterName = value;
								break;
							case "text":
								TextKey = value;
								break;
							case "duration":
								Duration = Convert.ToSingle(value, System.Globalization.CultureInfo.InvariantCulture);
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
