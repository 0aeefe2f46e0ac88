/*
 * One scheduled local notification: id, fire time, type, optional tag and free-form key-value
 * data. An id of 0 marks it as empty, and Dispose resets it to that state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ScheduledNotification
{
    public int id;
    public System.DateTime time;
    public LocalNotificationType notifiedType;
    public string tag;
    public Dictionary<string, string> customInfos = new Dictionary<string, string>();

    public ScheduledNotification(int id, DateTime time, LocalNotificationType notifiedType, string tag = null)
    {
        this.id = id;

        // A time in the past is only warned about; it is still stored.
        if (time < DateTime.Now)
        {
            Debug.LogWarning("ScheduledNotification: trying to set a notification time which is less than DateTime.Now. This may result in a never triggered notification. Time: " + time);
        }
        this.time = time;

        this.notifiedType = notifiedType;
        this.tag = tag;
    }

    public bool IsEmpty
    {
        get
        {
            return id == 0;
        }
    }

    public void AssertValidity()
    {
        if (IsEmpty)
        {
            return;
        }
    }

    public bool HasTimePassed
    {
        get
        {
            AssertValidity();
            // Compares against local time from DateTime.Now, so the stored time is treated as
            // local time.
            return time < DateTime.Now;
        }
    }

    public void Dispose()
    {
        // After this IsEmpty is true; customInfos is left as it is.
        id = 0;
        time = default(DateTime);
        notifiedType = LocalNotificationType.None;
        tag = null;
    }
}
