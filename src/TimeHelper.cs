/*
 * Changes only the Kind flag of a DateTime through DateTime.SpecifyKind; the ticks stay the same,
 * so no time-zone conversion takes place.
 */
using UnityEngine;
using System;

public static class TimeHelper
{
    /// <summary>
    /// Changes the date time kind without changing the time
    /// </summary>
    /// <returns>The changed DateTime object</returns>
    /// <param name="dateTime">Date time.</param>
    /// <param name="kind">Kind.</param>
    public static DateTime ChangeDateTimeKind(DateTime dateTime, DateTimeKind kind)
    {
        return DateTime.SpecifyKind(dateTime, kind);
    }
}
