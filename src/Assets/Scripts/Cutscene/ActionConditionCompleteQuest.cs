/*
 * Cutscene condition comparing a named quest's completion against the expected isComplete flag.
 * ReadXml sets the quest id and the flag, and Update looks the quest up in QuestSystem each time
 * it runs.
 */
using System;
using System.Xml;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
	class ActionConditionCompleteQuest : ActionConditionBase
	{
		public string QuestName;
		public bool isComplete;
		
		public override void Update()
		{
			Quests.Quest quest = Quests.QuestSystem.Instance.GetQuestByName(this.QuestName);
			
			// An unknown quest id logs the parent stage's path and name and fails the condition.
			if (quest == null)
			{
				Debug.LogErrorFormat("Quest condition error {0} {1}", ParentStage.path, ParentStage.Name);
				_state = false;
				return;
			}
			
			bool isCompleteState = quest.Status == Quests.Quest.State.Complete;
			
			// Together the four branches set _state to isCompleteState == isComplete. For example,
			// with isComplete false and a quest that is still in progress, _state becomes true.
			if (isComplete && isCompleteState == true)
			{
				_state = true;
			}
			else if (isComplete && isCompleteState == false)
			{
				_state = false;
			}
			else if (!isComplete && isCompleteState == true)
			{
				_state = false;
			}
			else if (!isComplete && isCompleteState == false)
			{
				_state = true;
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
						case "questid":
							this.QuestName = value;
							break;
						case "iscomplete":
							// Convert.ToBoolean accepts "true" or "false" in any letter case.
							// Other text throws, which is caught below and makes ReadXml return
							// false.
							this.isComplete = Convert.ToBoolean(value);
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
