using System;
using System.Collections.Generic;
using System.Xml;
using CharacterSystem;
using Assets.Scripts.Quests;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
	class ActionIdleAnimations : ActionBase
	{
		public string Character;
		public List<string> ToAdd = new List<string>();
		public List<string> ToRemove = new List<string>();

		private float _endTime;

		public override void Start()
		{
			base.Start();

			DoNotWaitForFinish = true;
			var character = GameController.Instance.GetCharacterByName(Character);
			if (character == null)
			{
				Debug.LogWarningFormat("Character {0} not found", Character);
				Finish();
				return;
			}
			var controller = character.CharacterAI;

			foreach (var item in ToAdd)
			{
				controller.AddActionStage(item);
			}
			foreach (var item in ToRemove)
			{
				controller.RemoveActionsStage(item);
			}
			Finish();
		}

		public override void Finish()
		{
			base.Finish();
		}

		public override void ForceFinish()
		{
			base.ForceFinish();
			Start();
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
								Character = value;
								break;
							case "add":
								ToAdd.Add(value);
								break;
							case "remove":
								ToRemove.Add(value);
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
