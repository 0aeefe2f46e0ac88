/*
 * Builds short player display names from a first initial and an upper-cased last name, cut by
 * StringUtilHelper once it passes the limit.
 */
using System;

public static class PlayerUtils
{
    public const int trimStringIfExceed = 12;
    

    public static string FormatName(string firstName, string lastName, int trimLastNameIfExceed = trimStringIfExceed)
    {
        // Example: "Ann", "Montgomeryshire" (15 chars, limit 12) becomes "A MONTGOMER...". An
        // empty firstName throws on [0].
        return string.Format("{0} {1}", firstName[0], TrimNameIfTooLong(lastName, trimLastNameIfExceed).ToUpper());
    }
    

    public static string TrimNameIfTooLong(string name, int trimNameIfExceed = trimStringIfExceed)
    {
        return StringUtilHelper.TrimStringIfTooLong(name, trimNameIfExceed);
    }

    public static string postfixTrimmedString = "...";
}
