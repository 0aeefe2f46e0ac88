using System;
using System.Globalization;

public static class DateTimeExtension
{
    /// <summary>
    /// The short date in the device's culture.
    /// </summary>
    public static string FormatToDateLocale(this DateTime dateTime)
    {
        return dateTime.ToString("d", CultureInfo.CurrentCulture);
    }

    /// <summary>
    /// The short time in the device's culture.
    /// </summary>
    public static string FormatToTimeLocale(this DateTime dateTime)
    {
        return dateTime.ToString("t", CultureInfo.CurrentCulture);
    }

    /// <summary>
    /// True when both fall in the same whole second; fractions of a second are ignored.
    /// </summary>
    public static bool EqualsUpToSeconds(this DateTime dateTime, DateTime other)
    {
        return dateTime.Ticks / TimeSpan.TicksPerSecond == other.Ticks / TimeSpan.TicksPerSecond;
    }
}
