/*
 * Switches a named character's AI on or off as a one-shot cutscene action. ReadXml fills Character
 * and enable from child elements. Start looks the character up, calls Enable on its CharacterAI
 * and finishes inside the same call, so the action never waits a frame.
 */
using System;
using System.Xml;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
	class ActionIdleEnable : ActionBase
	{
		public string Character;
		public bool enable;

		public override void Start()
		{
			base.Start();
			var character = GameController.Instance.GetCharacterByName(Character);
			// A missing character is logged only in debug mode, but the action still finishes so
			// the cutscene moves on.
			if (character == null)
			{
				if (ResourceManager.GetGeneralSettings().DebugMode)
				{
					Debug.LogErrorFormat("ActionIdleEnable: do not found character by name. Name {0}", Character);
				}
				Finish();
				return;
			}
			var actionController = character.CharacterAI;
			if (actionController == null)
			{
				Debug.LogErrorFormat("ActionIdleEnable: do not found MainCharacterAI Script on object. Name {0}",Character);
				Finish();
				return;
			}
			actionController.Enable(enable);
			Finish();
		}

		public override void Finish()
		{
			base.Finish();
		}

		public override void ForceFinish()
		{
			// Start applies the state before base.ForceFinish runs, so a skipped action still
			// changes the AI.
			Start();
			base.ForceFinish();
		}
		public override bool ReadXml(XmlReader subtree, Quests.Quest parent, ActionStage stage)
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
							case "enable":
								// Convert.ToBoolean accepts only "true" or "false", in any case;
								// other text throws, and the catch below clears Character and
								// returns false.
								enable = Convert.ToBoolean(value);
								break;
						}
					}
				}
				return true;
			}
			catch (Exception e)
			{
				Character = string.Empty;
				Debug.LogError(e.Message);
				Debug.LogErrorFormat("{0} {1}", name, value);
			}
			return false;
		}
	}
}
