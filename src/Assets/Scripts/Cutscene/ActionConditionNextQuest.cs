/*
 * Cutscene condition that is true when a quest with id NextQuestName is among the available quests
 * of the current day in the current chapter. ReadXml reads only the nextquestname element.
 */
using System;
using System.Xml;
using UnityEngine;
using System.Collections.Generic;
using Assets.Scripts.Quests;

namespace Assets.Scripts.Cutscene
{
	class ActionConditionNextQuest : ActionConditionBase
	{
		public string NextQuestName;
		public bool isComplete;
		
		public override void Update()
		{
			// The result depends on QuestSystem's current chapter and day at the moment Update
			// runs.
			List<Quest> nextQuests = QuestSystem.Instance.GetCurrentChapter().GetCurrentDay().GetAvailableQuests();
			// An empty available-quest list leaves the condition false.
			_state = false;
			foreach (Quest q in nextQuests)
			{
				_state = false;
				// The loop stops at the first ordinal id match.
				if (q.Id == this.NextQuestName)
				{
					_state = true;
					break;
				}
			}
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
						case "nextquestname":
							this.NextQuestName = value;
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
