/*
 * Plain data for a single local notification. scheduledTime is on the same clock as
 * DateTimeUtils.GetCurrentTime.
 */
using UnityEngine;

public class LocalNotification
{
    public string notificationTitle;
    public string notificationText;
    public int scheduledTime;
}
