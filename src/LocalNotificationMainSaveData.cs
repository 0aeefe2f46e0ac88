/*
 * Per-user record of scheduled local notifications, grouped by notification type into one
 * container per type. The constructor reads the current user's ID from UserManager, so user data
 * must be loaded first. Containers are created on demand and dropped when their last notification
 * is removed. Every removal path disposes the notifications and containers it drops.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class LocalNotificationMainSaveData
{
    public Guid userID;

    public Dictionary<LocalNotificationType, ScheduledNotificationsContianer> scheduledTypesLookup;

    public LocalNotificationMainSaveData()
    {
        userID = Singleton<UserManager>.Instance.UserData.ID;
        scheduledTypesLookup = new Dictionary<LocalNotificationType, ScheduledNotificationsContianer>();
    }

    public ScheduledNotificationsContianer CreateOrGetContainer(LocalNotificationType type)
    {
        ScheduledNotificationsContianer container;
        // Returns the existing container, or creates and registers an empty one for the type.
        bool success = scheduledTypesLookup.TryGetValue(type, out container);
        if (success)
        {
            return container;
        }

        container = new ScheduledNotificationsContianer(type);
        scheduledTypesLookup.Add(type, container);

        return container;
    }

    public void RemoveNotification(int id)
    {
        ScheduledNotification notificationToRemove;
        // Searches every container, because ids are indexed only within each type's container.
        bool success = TryGetScheduledNotification(id, out notificationToRemove);
        if (!success)
        {
            UnityEngine.Debug.LogError("LocalNotificationSaveData: cannot RemoveNotification() because notification id: " + id + " does not exist.");
            return;
        }

        RemoveNotification(notificationToRemove);
    }

    public void RemoveNotification(ScheduledNotification notification)
    {
        ScheduledNotificationsContianer container;
        bool success = scheduledTypesLookup.TryGetValue(notification.notifiedType, out container);
        if (!success)
        {
            UnityEngine.Debug.LogError("LocalNotificationSaveData: cannot RemoveNotification() because container type: " + notification.notifiedType + " does not exist.");
            return;
        }

        container.RemoveScheduledNotification(notification.id);

        // Dropping the emptied container keeps type keys tied to containers that still hold
        // notifications.
        if (container.scheduledNotificationsLookup.Count == 0)
        {
            scheduledTypesLookup.Remove(notification.notifiedType);
            container.Dispose();
        }
    }

    public void RemoveScheduledNotificationsByType(LocalNotificationType type)
    {
        ScheduledNotificationsContianer container;
        bool success = scheduledTypesLookup.TryGetValue(type, out container);
        if (!success)
        {
            // Not found to remove is not error.
            return;
        }

        // Disposes each notification, clearing its fields, before disposing the container and
        // removing its key.
        container.RemoveAllScheduledNotifications();
        container.Dispose();
        scheduledTypesLookup.Remove(type);
    }

    public void RemoveAllScheduledNotifications()
    {
        // Only the containers change inside the loop; the dictionary itself is cleared afterwards,
        // so it is not modified while being enumerated.
        foreach (var keyValue in scheduledTypesLookup)
        {
            var container = keyValue.Value;
            container.RemoveAllScheduledNotifications();
            container.Dispose();
        }

        scheduledTypesLookup.Clear();
    }

    public void MakeSureThereAreNoNullValues()
    {
        // Restores an empty lookup when the field is null, so the other members can dereference
        // it.
        if (scheduledTypesLookup == null)
        {
            scheduledTypesLookup = new Dictionary<LocalNotificationType, ScheduledNotificationsContianer>();
        }
    }

    public bool IsEmpty
    {
        get
        {
            // Counts types, not notifications; a container from CreateOrGetContainer that was
            // never filled still makes this false.
            return scheduledTypesLookup.Count == 0;
        }
    }

    public bool TryGetScheduledNotification(int notificationId, out ScheduledNotification notification)
    {
        notification = null;

        // The first container that has the id wins; the same id under two types returns whichever
        // is enumerated first.
        foreach (var keyValue in scheduledTypesLookup)
        {
            var container = keyValue.Value;
            var success = container.TryGetScheduledNotification(notificationId, out notification);
            if (!success)
            {
                continue;
            }

            return true;
        }

        return false;
    }
}
