/*
 * Condition met once the current quest chapter's location index reaches the value read from XML.
 */
using System;
using System.Xml;
using Assets.Scripts.Quests;
using UnityEngine;

public class UnlockConditionLocationUnlocked : UnlockConditionBase
{
	public UnlockConditionLocationUnlocked()
	{
	}

	private int _locationIndex;

	public override bool IsFullfilled()
	{
		var chapter = QuestSystem.Instance.GetCurrentChapter();
		return chapter.LocationIndex >= _locationIndex;
	}

	public override bool ReadXml(XmlReader subtree)
	{
		try
		{
			// A missing locationindex attribute reads as null, which Convert.ToInt32 turns into 0,
			// so the required index becomes 0. Non-numeric text is logged and reported as a read
			// failure.
			_locationIndex = Convert.ToInt32(subtree.GetAttribute("locationindex"));
			return true;
		}
		catch (Exception e)
		{
			Debug.LogError(e.Message);
		}
		return false;
	}
}
