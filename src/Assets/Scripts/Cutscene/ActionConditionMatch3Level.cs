/*
 * Cutscene condition comparing the player's match-3 level with LevelCount using CompareType.
 * ReadXml parses both values from XML, and Update re-evaluates against GameController.
 */
using System;
using System.Xml;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
	class ActionConditionMatch3Level : ActionConditionBase
	{
		public int LevelCount;
		public CompareType CompareType;
		
		public override void Update()
		{
			// Any CompareType other than the three handled here leaves _state unchanged.
			if (this.CompareType == CompareType.Equal)
			{
				this._state = this.LevelCount == GameController.Instance.GetMatch3Level();
			}
			else if (this.CompareType == CompareType.More)
			{
				// "More" is inclusive: with LevelCount 5, levels 5 and above pass.
				this._state = this.LevelCount <= GameController.Instance.GetMatch3Level();
			}
			else if (this.CompareType == CompareType.Less)
			{
				// "Less" is strict: with LevelCount 5, only levels 4 and below pass.
				this._state = this.LevelCount > GameController.Instance.GetMatch3Level();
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
						case "match3level":
							this.LevelCount = Int32.Parse(value);
							break;
						case "comparetype":
							// Enum.Parse is case-sensitive here, and an unknown name throws into
							// the catch below.
							this.CompareType = (CompareType)Enum.Parse(typeof(CompareType), value);
							break;
					}
				}
				return true;
			}
			catch (Exception exception)
			{
				Debug.LogError(exception.Message);
			}
			// This is reached only after an exception has been logged.
			return false;
		}
	}
}
