/*
 * Cutscene condition that passes once the game's losing streak reaches minValue, which is read
 * from XML.
 */
using System;
using System.Xml;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
	class ActionConditionLosingStreak : ActionConditionBase
	{
		public int minValue;

		public override void Update()
		{
			// The comparison is inclusive: with minValue 3, streaks of 3 or more pass. Without a
			// minvalue element, minValue stays 0.
			_state = GameController.Instance.GetLosingStreakValue() >= this.minValue;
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
						case "minvalue":
							// Non-numeric text throws here, and the catch makes ReadXml return
							// false.
							this.minValue = Convert.ToInt32(value);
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
