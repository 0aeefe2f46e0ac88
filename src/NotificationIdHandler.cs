using UnityEngine;

/// <summary>
/// Hands out local notification ids: the last one given is kept in PlayerPrefs, so ids stay unique
/// across runs.
/// </summary>
public static class NotificationIdHandler
{
    private const string lastNotificationIdKey = "LastNotificationId";

    public static int GetNotificationId()
    {
        int last = PlayerPrefs.GetInt(lastNotificationIdKey, 0);
        int id = last >= int.MaxValue || last < 0 ? 1 : last + 1;
        PlayerPrefs.SetInt(lastNotificationIdKey, id);
        return id;
    }
}
