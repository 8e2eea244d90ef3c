// Stand-in for Area730 Android local notifications (Area730.Notifications): nothing is shown; the scheduled
// notifications are kept in AndroidNotifications.ScheduledNotifications (one per id, due time from the delay)
// and logged; cancelAll empties the list. Runner.Reset forgets them.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;

namespace Area730.Notifications
{
    public class Notification
    {
        internal Notification(int id, string title, string body, long delayMs, string smallIcon, string largeIcon)
        {
            Id = id;
            Title = title;
            Body = body;
            DelayMs = delayMs;
            SmallIcon = smallIcon;
            LargeIcon = largeIcon;
            DueTimeUtc = DateTime.UtcNow.AddMilliseconds(Math.Max(0L, delayMs));
        }

        public int Id { get; private set; }

        public string Title { get; private set; }

        public string Body { get; private set; }

        public long DelayMs { get; private set; }

        public string SmallIcon { get; private set; }

        public string LargeIcon { get; private set; }

        public DateTime DueTimeUtc { get; private set; }
    }

    public class NotificationBuilder
    {
        private readonly int _id;
        private readonly string _title;
        private readonly string _body;
        private long _delayMs;
        private string _smallIcon;
        private string _largeIcon;

        public NotificationBuilder(int id, string title, string body)
        {
            _id = id;
            _title = title;
            _body = body;
        }

        public NotificationBuilder setDelay(long delayMs)
        {
            _delayMs = delayMs;
            return this;
        }

        public NotificationBuilder setSmallIcon(string iconName)
        {
            _smallIcon = iconName;
            return this;
        }

        public NotificationBuilder setLargeIcon(string iconName)
        {
            _largeIcon = iconName;
            return this;
        }

        public Notification build()
        {
            return new Notification(_id, _title, _body, _delayMs, _smallIcon, _largeIcon);
        }
    }

    public static class AndroidNotifications
    {
        private static readonly List<Notification> Scheduled = new List<Notification>();
        private static bool _hooked;

        /// <summary>The notifications scheduled and not cancelled, in the order they were scheduled.</summary>
        public static IList<Notification> ScheduledNotifications
        {
            get { return Scheduled.AsReadOnly(); }
        }

        /// <summary>
        /// The Area730 plugin hands the notification to Android to show after its delay; this stub
        /// only drops any kept notification with the same id and adds the new one, so scheduling an
        /// id again moves it to the end of ScheduledNotifications.
        /// </summary>
        public static void scheduleNotification(Notification notification)
        {
            if (notification == null)
                return;
            Hook();
            Scheduled.RemoveAll(n => n.Id == notification.Id);
            Scheduled.Add(notification);
            Debug.Log("AndroidNotifications (stand-in): scheduled #" + notification.Id + " in " + notification.DelayMs / 1000 + " s: "
                + notification.Title + " / " + notification.Body);
        }

        public static void cancelAll()
        {
            Hook();
            Scheduled.Clear();
            Debug.Log("AndroidNotifications (stand-in): all notifications cancelled");
        }

        private static void Hook()
        {
            if (_hooked)
                return;
            _hooked = true;
            Runner.Resetting += Scheduled.Clear;
        }
    }
}
