/*
 * Cutscene condition that looks up a building by name on each Update and stores in _state whether
 * its built-or-customizable status equals IsBuilded. ReadXml fills BuildingName from the stage
 * XML.
 */
using System;
using System.Xml;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
	class ActionConditionBuildingComplite : ActionConditionBase
	{
		public string BuildingName;
		public bool IsBuilded = true;

		public override void Update()
		{
			Building building = GameController.Instance.Locations.GetBuildingByName(this.BuildingName);
			// When no building has that name, _state keeps its previous value instead of being
			// reset.
			if (building != null)
			{
                // A customizable building counts as built, so with IsBuilded true it passes even
                // if IsBuilded() is false.
                _state = (building.IsCustomizable() || building.IsBuilded()) == this.IsBuilded;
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
						case "buildingname":
							this.BuildingName = value;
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
