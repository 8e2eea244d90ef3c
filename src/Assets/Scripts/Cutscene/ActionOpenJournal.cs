using System;
using System.Xml;
using Assets.Scripts.Quests;
using UnityEngine;

namespace Assets.Scripts.Cutscene 
{
	class ActionOpenJournal : ActionBase {

		public bool openJournal;

		private UIQuestJournalWindow journalWindow;
		public override void Start()
		{
			base.Start();
			OpenJournal();

			if (!openJournal)
			{
				Finish();
			}
		}
		
		public override void Update()
		{
			if (journalWindow.IsWindowCompletelyClosed())
			{
				Finish();
			}
		}

		private void OpenJournal()
		{
			journalWindow = UIMainController.Instance.GetWindow<UIQuestJournalWindow>("Journal");
			if (journalWindow != null)
			{
				var gameUi = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
				if (gameUi != null)
				{
					gameUi.OpenJournal();
				}
			}
		}

		private void OnCloseJournalWindow(PopupCallbackParameters obj)
		{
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
							case "openJournal":
								openJournal = Convert.ToBoolean(value);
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
