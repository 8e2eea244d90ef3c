/// <summary>
/// Registers for notifications and schedules or cancels local notifications.
/// </summary>
public interface INotificationSystem
{
    void RegisterForNotifications();

    void CancelAllLocalNotifications();
    void ScheduleLocalNotification(LocalNotification localNotification);
}
