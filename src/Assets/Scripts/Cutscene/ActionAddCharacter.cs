/*
 * Spawns a character and finishes in the same call, whether reached through Start or ForceFinish.
 * The character is created from a prefab, with the character name as the fallback prefab name. It
 * is optionally turned, then frozen with its AI paused and waypoints ignored, and then cached.
 * ReadXml fills in the name, prefab, position and wait flag from the action's XML elements.
 */
using UnityEngine;
using CharacterSystem;
using System.Xml;
using Assets.Scripts.Quests;
using Assets.Scripts.Core;


namespace Assets.Scripts.Cutscene
{
	public class ActionAddCharacter : ActionBase
	{

		public string characterPrefabName;
		public Vector3 characterPosition;
		/// <summary>
		/// startDirection, applyStartDirection and immediate are not read by ReadXml. Instances
		/// built from XML keep these defaults, so they skip turning.
		/// </summary>
		public int startDirection = -1;
		public string characterName;

		public bool applyStartDirection;
		public bool immediate;

		public ActionAddCharacter()
		{
			
		}

		public override void Start ()
		{
			base.Start ();
			AddCharacter ();
			Finish ();
		}

		public override void ForceFinish ()
		{
			base.ForceFinish ();
			AddCharacter ();
		}

		private void AddCharacter ()
		{
			// отрисовка персонажа
			string characterPrefab = characterPrefabName;
			// A null or empty prefab name means the prefab shares the character's name.
			if (string.IsNullOrEmpty (characterPrefabName)) 
			{
				characterPrefab = characterName;
			}
			MonoSingleton<GameController>.Instance.CreateCharacterInScene(characterPrefab, new Vector3(characterPosition.x, characterPosition.y, characterPosition.z), Vector3.zero, true);

			BaseCharacter character = MonoSingleton<GameController>.Instance.GetCharacterByName (characterName);
			// The new character is fetched by characterName, not by prefab name. If none is found,
			// turning, pausing and caching are all skipped.
			if (character == null)
				return;

			if(applyStartDirection)
			{
				if (immediate)
				{
					character.MovementController.SetDirectionImmediate(startDirection);
				}
				else
				{
					character.MovementController.SetDirection(startDirection);
				}
			}

			MainCharacterAI characterAI = character.CharacterAI;
			if (characterAI != null)
			{

				characterAI.Pause (true);
				character.MovementController.SetIgnoreWaypoints (true);
			}

			// save to cache
			MonoSingleton<StorageController>.Instance.AddCharactersInCache (character);
		}

		public override bool ReadXml (XmlReader subtree, Quest parent, ActionStage stage)
		{
			base.ReadXml (subtree, parent, stage);

			string name = string.Empty;
			string value = string.Empty;

			try 
			{
				subtree.MoveToContent ();
				while (subtree.Read ()) 
				{
					if (subtree.NodeType == XmlNodeType.Element)
					{
						name = subtree.Name;
						// Each element is expected to hold text: Read moves onto that node and its
						// Value becomes the setting. An element with no text gives no usable
						// value, so a position field then makes ToSingle throw and ReadXml returns
						// false.
						subtree.Read ();
						value = subtree.Value;

						switch (name)
						{
						case "charactername":
							characterName = value;
							break;
						case "characterprefabname":
							characterPrefabName = value;
							break;
						case "positionx":
							characterPosition.x = System.Convert.ToSingle (value, System.Globalization.CultureInfo.InvariantCulture);
							break;
						case "positiony":
							// positiony is the ground-plane depth and goes to z, while positionUp
							// supplies the height y. For example, positionx 2, positiony 5 and
							// positionUp 0 give (2, 0, 5). Values use the invariant culture, so
							// "1.5" reads the same in any locale.
							characterPosition.z = System.Convert.ToSingle (value, System.Globalization.CultureInfo.InvariantCulture);
							break;
                        case "positionUp":
							characterPosition.y = System.Convert.ToSingle (value, System.Globalization.CultureInfo.InvariantCulture);
							break;
						case "donotwaitforfinish":
							DoNotWaitForFinish = System.Convert.ToBoolean (value);
							break;			
						}
					}
				}
				return true;
			}
			catch(System.Exception e)
			{
				Debug.LogError (e.Message);
				Debug.LogErrorFormat ("{0} {1}", name, value);
			}

			return false;
		}
	}
}
