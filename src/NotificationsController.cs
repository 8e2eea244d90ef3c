/*
 * Schedules local notifications through a platform notification system; only the "hearts
 * recovered" notification is scheduled by the public entry point. The constructor picks the
 * Android implementation and, when GameController.PushEnabled is set, registers for notifications
 * and cancels all local ones, so the schedule starts empty. ScheduleAllLocalNotifications builds a
 * localized LocalNotification when a heart is pending and passes it through
 * ScheduleLocalNotification; the game server schedules the same Facebook notification.
 */
using UnityEngine;
using Assets.Scripts.Quests;

public class NotificationsController
{
	/// <summary>
	/// Null means no notification system is available; every public call checks for this and then
	/// does nothing.
	/// </summary>
	private INotificationSystem _notificationSystem;

	public NotificationsController ()
	{
		this._notificationSystem = this.GetNotificationSystem ();
		if (this._notificationSystem != null) {
			bool pushEnabled = GameController.PushEnabled;
			// Registration and the cancel happen only with pushes enabled; with pushes disabled
			// this constructor cancels nothing.
			if (pushEnabled) {
				this._notificationSystem.RegisterForNotifications ();
				this._notificationSystem.CancelAllLocalNotifications ();
			}
		}
	}

	/// <summary>
	/// This method only adds notifications and never cancels any, so the constructor or
	/// CancelAllLocalNotifications is what clears the old schedule.
	/// </summary>
	public void ScheduleAllLocalNotifications ()
	{
		this.ScheduleHeartsRecoveryNotifications ();
	}

	public void ScheduleLocalNotification (LocalNotification localNotification)
	{
		if (this._notificationSystem != null) {
			this._notificationSystem.ScheduleLocalNotification (localNotification);
		}
	}

	public void CancelAllLocalNotifications ()
	{
		if (this._notificationSystem != null) {
			this._notificationSystem.CancelAllLocalNotifications ();
		}
	}

	private INotificationSystem GetNotificationSystem ()
	{
		return new AndroidNotificationSystem ();
	}

	private void ScheduleHeartsRecoveryNotifications ()
	{
		int num;
		// num goes unchanged into scheduledTime, so IsWaitingForNextHeart must report the moment
		// the heart is due in the time base LocalNotification expects; when no heart is pending,
		// nothing is scheduled.
		if (MonoSingleton<GameController>.Instance.IsWaitingForNextHeart (out num)) {
			LocalNotification localNotification = new LocalNotification ();
			// Title and text are looked up in the Notifications section when the notification is
			// scheduled, so they use the language active now, not the language active when it
			// fires.
			localNotification.notificationTitle = Language.Get ("HeartsRecovered.Title", "Notifications");
			localNotification.notificationText = Language.Get ("HeartsRecovered.Text", "Notifications");
			localNotification.scheduledTime = num;
			this.ScheduleLocalNotification (localNotification);
			GameServer.Instance.ScheduleFBNotification ("HeartsRecovered", num - DateTimeUtils.GetCurrentTime ());
		}
	}

	private void ScheduleBuildingsNotifications ()
	{
		Assets.Scripts.Quests.Day currentDay = this.GetCurrentDay ();
		foreach (Quest current in currentDay.Quests.Values) {
			if (current.Status == Quest.State.Building) {
				int num = current.GetRemainingTime ();
				if (num > 0) {
					LocalNotification localNotification = new LocalNotification ();
					localNotification.notificationTitle = Language.Get ("BuildingRepaired.Title", "Notifications");
					localNotification.notificationText = Language.Get ("BuildingRepaired.Text", "Notifications");
					localNotification.scheduledTime = current.GetEndTime ();
					this.ScheduleLocalNotification (localNotification);
				}
			}
		}
	}

	private void ScheduleMissingForNDaysNotifications ()
	{
		int[] rewardDays = ResourceManager.GetGameSettings ().rewardDays;
		for (int i = 0; i < rewardDays.Length; i++) {
			int rewardDay = rewardDays [i];
			this.ScheduleMissingForNDaysNotification (rewardDay);
		}
	}

	private void ScheduleMissingForNDaysNotification (int rewardDay)
	{
		int num = rewardDay * 24 * 60 * 60;
		LocalNotification localNotification = new LocalNotification ();
		localNotification.notificationTitle = Language.Get ("MissingForNDays.Title", "Notifications");
		localNotification.notificationText = Language.Get ("MissingForNDays.Text", "Notifications");
		localNotification.scheduledTime = DateTimeUtils.GetCurrentTime () + num;
		this.ScheduleLocalNotification (localNotification);
	}

	private void ScheduleTestNotification ()
	{
		int num = 20;
		LocalNotification localNotification = new LocalNotification ();
		localNotification.notificationTitle = "Test title";
		localNotification.notificationText = "Test text";
		localNotification.scheduledTime = DateTimeUtils.GetCurrentTime () + num;
		this.ScheduleLocalNotification (localNotification);
	}

	private Assets.Scripts.Quests.Day GetCurrentDay ()
	{
		QuestSystem questSystem = MonoSingleton<QuestSystem>.Instance;
		Chapter currentChapter = questSystem.GetCurrentChapter ();
		return currentChapter.GetCurrentDay ();
	}
}
