/*
 * Cutscene condition that asks DateTimeUtils whether the current time falls in the TimeOfDay read
 * from XML.
 */
using System;
using System.Xml;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
	class ActionConditionTimeOfDay : ActionConditionBase
	{
		public TimeOfDay timeOfDay;
		
		public override void Update()
		{
			this._state = DateTimeUtils.IsTimeOfDay(this.timeOfDay);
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
						case "timeofday":
							// The name must match a TimeOfDay member exactly, including case.
							// Otherwise Enum.Parse throws.
							this.timeOfDay = (TimeOfDay)Enum.Parse(typeof(TimeOfDay), value);
							break;
					}
				}
				return true;
			}
			catch (Exception exception)
			{
				Debug.LogError(exception.Message);
			}
			// This is reached only after a parse or read error has been logged.
			return false;
		}
	}
}
