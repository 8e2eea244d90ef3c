/*
 * Shows a quest notification panel and finishes at once. The quest is looked up by the name given
 * in XML; if it is not found, nothing is shown but the action still finishes. ForceFinish resets
 * the camera target and runs Start, so the notification still appears.
 */
using UnityEngine;
using Assets.Scripts.Quests;
using System.Xml;

namespace Assets.Scripts.Cutscene
{
	internal class ActionAddQuestNotification : ActionBase
	{
		public enum AnimationType
		{
			Left,
			Right
		}

		public string newQuestName = string.Empty;
		public float duration = 0;
		public AnimationType animationType;

		/// <summary>
		/// Fetched again from the GameUI window on every ShowNotification call.
		/// </summary>
		private UIQuestNotification _questNotification;

		public ActionAddQuestNotification()
		{
		}

		public override void Start()
		{
			base.Start();
			ShowNotification();
			Finish();
		}

		public override void Finish()
		{
			base.Finish();
		}

		public override void ForceFinish()
		{
			CameraController cameraControl = CameraController.Instance;
			cameraControl.ResetTargetTransform();
			Start();
		}

		private void ShowNotification()
		{
		    Quest quest = MonoSingleton<QuestSystem>.Instance.GetQuestByName(newQuestName);
		    if (quest == null)
		        return;

			_questNotification = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI").questNotification;
			// The last argument is true only for AnimationType.Right.
			_questNotification.ShowNotification(quest, duration, animationType == AnimationType.Right);
		}

		public override bool ReadXml(XmlReader subtree, Quest parent, ActionStage stage)
		{
			base.ReadXml(subtree, parent, stage);

			string name = string.Empty;
			string value = string.Empty;

			try
			{
				subtree.MoveToContent();
				while (subtree.Read())
				{
					if (subtree.NodeType != XmlNodeType.Element) 
                        continue;
					
					name = subtree.Name;
					subtree.Read();
					value = subtree.Value;

					switch (name)
					{
						case "name":
							newQuestName = value;
							break;
						case "duration":
							// Parsed with the invariant culture, so "1.5" means one and a half in
							// any locale.
							duration = System.Convert.ToSingle(value, System.Globalization.CultureInfo.InvariantCulture);
							break;
						case "animationtype":
							// Parsing ignores case, so "right" and "RIGHT" both give Right. An
							// unknown value throws, is logged below, and ReadXml returns false.
							animationType = (AnimationType)System.Enum.Parse(typeof(AnimationType), value, true);
							break;
					}
				}
				return true;
			}
			catch (System.Exception e)
			{
				Debug.LogError(e.Message);
				Debug.LogErrorFormat("{0} {1}", name, value);
			}

			return false;
		}
	}
}
