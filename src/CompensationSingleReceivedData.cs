/*
 * One parsed spreadsheet row: MapByKey fills its fields by header, and IsValid requires a
 * non-empty compensation name.
 */
using System;
using UnityEngine;

public class CompensationSingleReceivedData
{
    // Assign these data in TryParseRespons();

    // Main header
    public string compensateName;

    // For heading localization header
    public string title;
    public string message;
    public string itemMessage;

    // Other headers
    public DateTime startDateTime;
    public DateTime endDateTime;
    public int token;
    /// <summary>
    /// Decimal here; it becomes double for the backend and a truncated int for the icons.
    /// </summary>
    public decimal cash;
    public int healthPack;
    public int moralePack;
    public int restPack;

    public CompensationSingleReceivedData()
    {

    }

    public bool IsValid
    {
        get { return !string.IsNullOrEmpty(compensateName); }
    }
}
