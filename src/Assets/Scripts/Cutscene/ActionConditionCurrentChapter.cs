/*
 * Cutscene condition that is true while the quest system's current chapter id equals ChapterName,
 * which ReadXml reads from the chaptername element.
 */
using System;
using System.Xml;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
	class ActionConditionCurrentChapter : ActionConditionBase
	{
		public string ChapterName;

		public override void Update()
		{
			// This is an ordinal string equality. If chaptername is absent, ChapterName stays null
			// and matches only a null chapter id.
			this._state = this.ChapterName == Assets.Scripts.Quests.QuestSystem.Instance.CurrentChaperId;
		}
		
		public override bool ReadXml(XmlReader subtree, ActionStage parent)
		{
			base.ReadXml(subtree, parent);
			string name = string.Empty;
			string value = string.Empty;
			try
			{
				subtree.MoveToContent();
				while (subtree.Read())
				{
					if (subtree.NodeType != XmlNodeType.Element)
					{
						continue;
					}
					name = subtree.Name;
					subtree.Read();
					value = subtree.Value;
					
					switch (name)
					{
						case "chaptername":
							this.ChapterName = value;
							break;
					}
				}
				return true;
			}
			catch (Exception exception)
			{
				Debug.LogError(exception.Message);
				return false;
			}
		}
	}
}
