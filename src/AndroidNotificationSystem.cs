/*
 * Schedules and cancels Android local notifications through the Area730 plugin. Each notification
 * gets a new id from a counter kept in PlayerPrefs.
 */
using Area730.Notifications;
using UnityEngine;


public class AndroidNotificationSystem : INotificationSystem
{
    private const string PP_ANDROID_LAST_NOTIFICATION_ID = "AndroidLastNotificationId";

    public void CancelAllLocalNotifications()
    {
        AndroidNotifications.cancelAll();
    }

    public void RegisterForNotifications()
    {
        
    }

    public void ScheduleLocalNotification(LocalNotification localNotification)
    {
        NotificationBuilder builder = new NotificationBuilder(GetNextId(), localNotification.notificationTitle, localNotification.notificationText);
        

        // The delay in seconds is the scheduled time minus the current DateTimeUtils time. It is
        // multiplied by 1000 to give milliseconds, and a time already past gives a negative delay.
        int delay = localNotification.scheduledTime - DateTimeUtils.GetCurrentTime();
        builder.setDelay((long)delay*1000);
        builder.setSmallIcon("ic_stat_smartphone");
        builder.setLargeIcon("ic_stat_sms");      
        AndroidNotifications.scheduleNotification(builder.build());
    }

    /// <summary>
    /// The first call returns 1. Later calls return the stored value plus one and save it before
    /// returning; for example, a stored 7 yields 8.
    /// </summary>
    private int GetNextId()
    {
        int id = 1;
        if (PlayerPrefs.HasKey(PP_ANDROID_LAST_NOTIFICATION_ID))
        {
            id = PlayerPrefs.GetInt(PP_ANDROID_LAST_NOTIFICATION_ID);
            id++;
        }
        PlayerPrefs.SetInt(PP_ANDROID_LAST_NOTIFICATION_ID, id);

        return id;
    }
}
