/*
 * Opens the customization window for the action's building and finishes when the player closes it.
 * On close, if the parent quest isn't complete and has a positive Duration, its timer starts for
 * this building. The building then switches to its progress skin, and all storage is saved.
 */
using System;
using Assets.Scripts.Core;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
	/// <summary>
	/// Действие открытия окна кастомизации
	/// </summary>
	class ActionOpenCustomizeBuildingWindow : ActionBuildingBase
	{
		public override void Start()
		{
			base.Start();
			Process();
		}

		public override void Finish()
		{
			base.Finish();
		}

		public override void Update()
		{
		}

		public override void ForceFinish()
		{
			base.ForceFinish();
			Process();
		}

		private void Process()
		{
			var building = Building;
			if (building != null)
			{
				UIMainController.Instance.GetWindow<UIGameWindow>("GameUI")
					.OpenCustomizeBuildingWindow(building, OnCustomizationWindowClosed, true);
				StorageController.Instance.SaveAll(false);
			}
		}

		private void OnCustomizationWindowClosed(PopupCallbackParameters obj)
		{
			StartQuestTimer();
			Finish();
		}

		private void StartQuestTimer()
		{
			if (ParentQuest.Status == Quests.Quest.State.Complete)
				return;
			var building = Building;
			// With a Duration of zero or less, no timer or skin change happens, but the action
			// still finishes.
			if (building != null && ParentQuest.Duration > 0)
			{
				ParentQuest.TimedBuilding = BuildingName;
				ParentQuest.StartTimer();

				building.UpdateGameObjectCurrentSkin(BuildingTransitionType.Progress);
				StorageController.Instance.SaveAll(false);
			}
		}
	}
}
