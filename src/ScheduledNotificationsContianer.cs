/*
 * Holds the scheduled notifications of one type, keyed by notification id. Removing an entry also
 * disposes that notification. Dispose clears the lookup and sets it to null, so the container
 * cannot be used afterwards.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ScheduledNotificationsContianer
{
    public LocalNotificationType type;

    /// <summary>
    /// NotificationId - this is the key for the notification
    /// </summary>
    public Dictionary<int, ScheduledNotification> scheduledNotificationsLookup;

    public ScheduledNotificationsContianer(LocalNotificationType type)
    {
        this.type = type;
        scheduledNotificationsLookup = new Dictionary<int, ScheduledNotification>();
    }

    public void AddScheduledNotification(ScheduledNotification notification)
    {
        // Dictionary.Add throws ArgumentException if a notification with the same id is already
        // present.
        scheduledNotificationsLookup.Add(notification.id, notification);
    }

    public void RemoveScheduledNotification(int id)
    {
        ScheduledNotification scheduledNotification;
        // A missing id leaves the variable null, so the removal is a no-op and nothing is
        // disposed.
        scheduledNotificationsLookup.TryGetValue(id, out scheduledNotification);

        scheduledNotificationsLookup.Remove(id);
        if (scheduledNotification != null)
        {
            scheduledNotification.Dispose();
        }
    }

    public void RemoveAllScheduledNotifications()
    {
        foreach (var scheduledNotification in scheduledNotificationsLookup)
        {
            scheduledNotification.Value.Dispose();
        }

        scheduledNotificationsLookup.Clear();
    }

    public bool TryGetScheduledNotification(int id, out ScheduledNotification result)
    {
        return scheduledNotificationsLookup.TryGetValue(id, out result);
    }

    public bool TryFindNotificationByCustomInfosKeyValue(KeyValuePair<string, string> keyValue, out ScheduledNotification notification)
    {
        foreach (var scheduledNotification in scheduledNotificationsLookup.Values)
        {
            string value;
            // Returns the first notification whose customInfos holds the key with an exactly equal
            // value, in dictionary enumeration order.
            if (!scheduledNotification.customInfos.TryGetValue(keyValue.Key, out value) || value != keyValue.Value)
            {
                continue;
            }

            notification = scheduledNotification;
            return true;
        }

        notification = null;
        return false;
    }

    public void Dispose()
    {
        type = LocalNotificationType.None;
        scheduledNotificationsLookup.Clear();
        // After this, any member that touches the lookup throws NullReferenceException, so callers
        // also drop the container from their own map.
        scheduledNotificationsLookup = null;
    }
}
