// Stand-in for Assets.SimpleAndroidNotifications (Android local notifications plug-in): the manager keeps
// and prints what is scheduled and cancelled. No notification is ever shown here, so none opened the app.
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.SimpleAndroidNotifications.Enums;
using UnityEngine;

namespace Assets.SimpleAndroidNotifications.Enums
{
    public enum NotificationExecuteMode { Exact }
    public enum NotificationIcon { Cricket }
    public enum NotificationImportance { Max }
}

namespace Assets.SimpleAndroidNotifications
{
    public class NotificationParams
    {
        public int Id;
        public TimeSpan Delay;
        public string Title;
        public string Message;
        public string Ticker;
        public bool Sound;
        public bool Vibrate;
        public int[] Vibration;
        public bool Light;
        public int LightOnMs;
        public int LightOffMs;
        public Color LightColor;
        public NotificationIcon SmallIcon;
        public Color SmallIconColor;
        public string LargeIcon;
        public NotificationExecuteMode ExecuteMode;
        public NotificationImportance Importance;
        public string CallbackData;
    }

    // The notification that opened the app: its id and callback data.
    public sealed class OpenedNotification
    {
        public int Id;
        public string Data;
    }

    public static class NotificationManager
    {
        static readonly Dictionary<int, NotificationParams> scheduled = new Dictionary<int, NotificationParams>();

        public static IReadOnlyCollection<NotificationParams> Scheduled => scheduled.Values.ToList();

        /// <summary>
        /// Nothing is posted to Android here: the params are only stored under their Id, replacing
        /// any with the same Id, and the Delay is never counted down.
        /// </summary>
        public static int SendCustom(NotificationParams notificationParams)
        {
            scheduled[notificationParams.Id] = notificationParams;
            Debug.Log($"Notification {notificationParams.Id} scheduled in {notificationParams.Delay}: {notificationParams.Title}: {notificationParams.Message}");
            return notificationParams.Id;
        }

        public static void Cancel(int id)
        {
            scheduled.Remove(id);
            Debug.Log("Notification " + id + " cancelled");
        }

        public static void CancelAll()
        {
            scheduled.Clear();
            Debug.Log("All notifications cancelled");
        }

        public static OpenedNotification GetNotificationCallback() => null;
    }
}
